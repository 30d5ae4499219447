// Stand-in for the engine's WWW: real HTTP through .NET's HttpClient, polled by coroutines through isDone.
// A downloaded asset bundle stands in as its text: one audio clip name a line (the stand-in server's format).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(byte[] body, string error)> task;
		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Fetch(url, postData, headers);
		}

		static async Task<(byte[], string)> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					if (headers != null && headers.TryGetValue("Content-Type", out var type))
						request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(type);
				}
				using var response = await client.SendAsync(request).ConfigureAwait(false);
				var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e) { return (new byte[0], e.GetBaseException().Message); }
		}

		public bool isDone => task.IsCompleted;
		public float progress => isDone ? 1f : 0.5f;
		public string error => isDone ? task.Result.error : null;
		public byte[] bytes => isDone ? task.Result.body : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				var bundle = new AssetBundle { name = url.Split('/').Last() };
				foreach (var line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
					bundle.assets[line] = AudioClip.Blank(line);
				return bundle;
			}
		}
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
		public void Dispose() { }
	}
}
