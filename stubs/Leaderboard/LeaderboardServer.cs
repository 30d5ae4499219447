// Stand-in for the game's leaderboard server (not rebuilt): an HttpListener on 127.0.0.1 that keeps players
// and per-country totals in memory and answers the game's requests in the JSON shapes the game reads
// (a reply {code,msg,info}, a score entry, {"scores":[...]}). It also serves the song bundles: a bundle is
// the names of the clips it holds, one a line. Whoever starts it (the example, a test) gives the port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class LeaderboardServer : IDisposable
{
	class Player { public string username, country, region, flag; public int highScore, totalScore, runs; }

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
	/// <summary>Song bundles by name, each the clip names it holds.</summary>
	public readonly Dictionary<string, string[]> Bundles = new Dictionary<string, string[]>();
	public string Address { get; }
	public int Players { get { lock (players) return players.Count; } }

	public LeaderboardServer(int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Address = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Address + "/");
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); }
			catch { return; }
			try { Answer(ctx); }
			catch (Exception e) { Reply(ctx, 500, "text/plain", e.Message); }
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		var body = new Dictionary<string, JsonElement>();
		if (ctx.Request.HasEntityBody)
		{
			using var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
			body = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(reader.ReadToEnd());
		}
		string Text(string key) => body.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
		lock (players)
		{
			if (path == "/ping") { Reply(ctx, 200, "text/plain", "ok"); return; }
			if (path.StartsWith("/bundles/") && Bundles.TryGetValue(path.Substring(9), out var clips))
			{
				Reply(ctx, 200, "text/plain", string.Join("\n", clips));
				return;
			}
			if (ctx.Request.HttpMethod == "POST" && (path == "/login" || path == "/scores"))
			{
				string name = Text("username");
				if (name == "") { Json(ctx, 400, new { code = "400", msg = "username missing", info = "" }); return; }
				if (!players.TryGetValue(name, out var p)) players[name] = p = new Player { username = name };
				p.country = Text("country"); p.region = Text("region"); p.flag = Text("flag");
				if (path == "/login") { Json(ctx, 200, new { code = "200", msg = "logged in", info = name }); return; }
				int score = body.TryGetValue("score", out var s) ? s.GetInt32() : 0;
				p.runs++;
				p.totalScore += score;
				p.highScore = Math.Max(p.highScore, score);
				Json(ctx, 200, new { code = "200", msg = "score saved", info = p.highScore.ToString() });
				return;
			}
			if (path == "/scores/top")
			{
				var countries = players.Values.Where(p => p.country != "" && p.runs > 0).GroupBy(p => p.country).Select(g => new
				{
					_id = g.Key,
					highScore = g.Max(p => p.highScore),
					playerCount = g.Count(),
					totalScore = g.Sum(p => p.highScore),
					averageScore = g.Sum(p => p.highScore) / g.Count(),
				}).OrderByDescending(c => c.averageScore).ToList();
				Json(ctx, 200, new { scores = countries });
				return;
			}
			if (path.StartsWith("/players/") && players.TryGetValue(Uri.UnescapeDataString(path.Substring(9)), out var player))
			{
				Json(ctx, 200, new
				{
					_id = player.username, username = player.username, highScore = player.highScore, playerCount = 1,
					totalScore = player.totalScore, averageScore = player.runs == 0 ? 0 : player.totalScore / player.runs,
				});
				return;
			}
		}
		Json(ctx, 404, new { code = "404", msg = "not found", info = path });
	}

	static void Json(HttpListenerContext ctx, int status, object value) => Reply(ctx, status, "application/json", JsonSerializer.Serialize(value));

	static void Reply(HttpListenerContext ctx, int status, string type, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	public void Dispose() { try { listener.Stop(); listener.Close(); } catch { } }
}
