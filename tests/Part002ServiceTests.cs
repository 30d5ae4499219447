/*
 * End-to-end tests for the leaderboard, splash, song bundle download and sharing screens, each run
 * against a local LeaderboardServer. Each test builds its screens with Scene.Screen, drives them
 * by setting fields or clicking, and polls with Scene.Await, which steps frames in real time so
 * HTTP replies can land. Several tests then dispose the server to check that the screens keep
 * their last data or fall back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Part002ServiceTests
{
	/// <summary>
	/// xUnit makes a new instance for every fact, so Host.Reset clears shared engine state before
	/// each test.
	/// </summary>
	public Part002ServiceTests() { Host.Reset(); }

	/// <summary>
	/// Builds n board rows; each row's sprite and labels sit on their own active object.
	/// </summary>
	internal static CountryInfo[] Rows(int n) => Enumerable.Range(0, n).Select(i => new CountryInfo
	{
		Flag = Scene.Add<UISprite>(Scene.Make("Flag" + i).On()),
		Score = Scene.Add<UILabel>(Scene.Make("Score" + i).On()),
		Players = Scene.Add<UILabel>(Scene.Make("Players" + i).On()),
	}).ToArray();

	static void Play(UI_ScoreSumit client, string name, string country, int score)
	{
		client.validUsername.UserName.value = name;
		PlayerPrefs.SetString("Country", country);
		ScoreManager.Instance.score = score;
		// The current reference is kept so the wait below sees a new board object come back after
		// the submit, not just any change.
		var shown = client.topScores;
		client.SubmitScore();
		Assert.True(Scene.Await(() => client.topScores != shown), "a score that went through brings the board up to date");
	}

	[Fact]
	public void LeaderboardSubmitsScoresAndShowsTheCountriesOnEveryBoard()
	{
		using var server = new LeaderboardServer();
		var scene = HorseRunScene.Build();
		var client = Scene.Screen<UI_ScoreSumit>("ScoreSumit", u => { u.serverAddress = server.Address; u.validUsername = Scene.Screen<UI_ValidUsername>("Name"); });
		var board = Scene.Screen<UI_GlobalLeaderBoard>("Board", b => b.GlobalLeaderBoardTable = Rows(3));
		var rewards = Scene.Screen<UI_RewardsScreen>("Rewards", r => r.Leaderboard = Rows(2));
		var map = Scene.Screen<UI_MapParent>("Map");
		// The client fetches the board when it wakes, and a fresh server has no scores yet.
		Assert.True(Scene.Await(() => client.topScores != null));
		Assert.Empty(client.topScores.Score);

		// The expected numbers fit one best score per player, averaged per country: Brazil (ana
		// 3000, ben 1000) gives 2000 from 2 players, below South Korea's 2500 and above Chile's
		// 900.
		Play(client, "ana", "Brasil", 3000);
		Play(client, "ben", "Brasil", 1000);
		Play(client, "kim", "Korea, Republic of", 2500);
		Play(client, "tom", "Chile", 900);
		Play(client, "ana", "Brasil", 500);
		// Country names are shown as flag sprite names, so "Brasil" becomes "Brazil".
		Assert.Equal(new[] { "South Korea", "Brazil", "Chile" }, board.GlobalLeaderBoardTable.Select(r => r.Flag.spriteName));
		Assert.Equal("2500", board.GlobalLeaderBoardTable[0].Score.text);
		Assert.Equal("2", board.GlobalLeaderBoardTable[1].Players.text);
		Assert.Equal("2000", board.GlobalLeaderBoardTable[1].Score.text);
		Assert.Equal("Brazil", rewards.Leaderboard[1].Flag.spriteName);
		Assert.Equal("Brazil", map.TopFlag2.spriteName);
		Assert.Equal("900", map.TotalScore3.text);

		client.validUsername.UserName.value = "ana";
		client.GetProfile();
		Assert.True(Scene.Await(() => client.profile != null));
		Assert.Equal("ana", client.profile.username);

		server.Dispose();
		client.GetTopScores();
		// The condition is never true, so this waits the full second for the failed request to
		// finish.
		Scene.Await(() => false, 1f);
		// After the failed fetch, the board still shows its last rows.
		Assert.Equal("South Korea", board.GlobalLeaderBoardTable[0].Flag.spriteName);
	}

	[Fact]
	public void SplashContinuesToTheRunWhenTheServerIsDown()
	{
		PlayerPrefs.SetString("Country", "Chile");
		var server = new LeaderboardServer();
		string address = server.Address;
		// The address now points at a closed port, so every request from the splash fails.
		server.Dispose();
		var splash = Part002.BuildSplash(address);
		// The 20 seconds leave room for the failing requests to time out.
		Assert.True(Scene.Await(() => Host.LevelRequests.Contains("HorseRun"), 20f));
		Assert.False(AssetBundleDownloader.Instance.done);
	}

	[Fact]
	public void SongBundlesDownloadWithProgressServeMissingSongsAndRetryFailures()
	{
		using var server = new LeaderboardServer();
		server.Bundles["stage2"] = new[] { "DIE_YOUNG_ORCH" };
		var scene = HorseRunScene.Build();
		// The scene's downloader is destroyed so the new one becomes the Instance, and the step
		// lets the destroy take effect.
		Object.Destroy(AssetBundleDownloader.Instance.gameObject);
		Host.Step();
		var downloader = Scene.Screen<AssetBundleDownloader>("Downloader", d => d.bundleUrls = new[] { server.Address + "/bundles/stage2", server.Address + "/bundles/stage3" });
		Assert.True(downloader.downloading);
		Host.Step();
		Assert.StartsWith("Downloading: ", scene.Ui.LoadingText.text);
		Assert.True(Scene.Await(() => !downloader.downloading));
		Assert.False(downloader.done, "stage3 is not on the server yet");
		// Progress reaches 1 even though one of the two bundles failed.
		Assert.Equal(1f, downloader.progress);
		Assert.NotNull(downloader.FindSongBundle("DIE_YOUNG_ORCH"));
		Assert.Null(downloader.FindSongBundle("DIE_YOUNG_FINAL"));

		Assert.True(AudioManager.SharedInstance.Music("DIE_YOUNG_ORCH"));
		Assert.Equal("DIE_YOUNG_ORCH", AudioManager.SharedInstance.SongNamePlaying());

		server.Bundles["stage3"] = new[] { "DIE_YOUNG_FINAL" };
		// The retry fetches again, and this time stage3 is on the server.
		downloader.CheckAndDownloadAgain();
		Assert.True(Scene.Await(() => downloader.done));
		Assert.NotNull(downloader.FindSongBundle("DIE_YOUNG_FINAL"));
	}

	[Fact]
	public void SharingChecksTheConnectionThenSharesTheScoreOrShowsTheError()
	{
		using var server = new LeaderboardServer();
		var scene = HorseRunScene.Build();
		var check = Scene.Screen<UI_WWWCheck>("WWWCheck", w => w.checkAddress = server.Address + "/ping");
		Host.Step();
		scene.Score.AddScore(4321);
		Host.Click(scene.Ui.ShareButtonFacebook.gameObject);
		Assert.True(Scene.Await(() => Application.openedUrls.Count == 1));
		Assert.Single(Application.screenshots);
		// The share URL is escaped, so it is unescaped before searching it for the score.
		Assert.Contains("4321", System.Uri.UnescapeDataString(Application.openedUrls[0]));
		Host.Click(scene.Ui.ShareButtonTwitter.gameObject);
		Assert.True(Scene.Await(() => Application.openedUrls.Count == 2));
		Assert.StartsWith(SocialHandler.instance.twitterShareUrl, Application.openedUrls[1]);

		server.Dispose();
		// With the server gone, the connection check fails and shows its error instead of opening
		// a third URL.
		Host.Click(scene.Ui.ShareButtonTwitter.gameObject);
		Assert.True(Scene.Await(() => check.errorTween.entered));
		Assert.Equal(2, Application.openedUrls.Count);
	}
}
