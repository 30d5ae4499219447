// Stand-in for the engine's WWW: real HTTP through .NET's HttpClient, polled by coroutines through isDone.
// A downloaded asset bundle stands in as its text: one audio clip name a line (the stand-in server's format).
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(byte[] body, string error)> task;
		readonly int startFrame = Time.frameCount;
		long received, length = -1;
		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Fetch(url, postData, headers);
		}

		async Task<(byte[], string)> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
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
				using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
				length = response.Content.Headers.ContentLength ?? -1;
				using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
				var body = new MemoryStream();
				var chunk = new byte[8192];
				for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length).ConfigureAwait(false)) > 0; received += n) body.Write(chunk, 0, n);
				return (body.ToArray(), response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e) { return (new byte[0], e.GetBaseException().Message); }
		}

		/// <summary>Never in the frame the request was made, as in the engine.</summary>
		public bool isDone => Time.frameCount > startFrame && task.IsCompleted;
		/// <summary>The share of the body received; 0 until its length is known.</summary>
		public float progress => isDone ? 1f : length > 0 ? (float)Interlocked.Read(ref received) / length : 0f;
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
