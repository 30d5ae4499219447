/*
 * Checks the screens and services around the run: splash and login, managers that persist across
 * loads, the title and checkpoint map, option tabs and the back key, the power-up shop, and
 * costumes. It also covers the end of run with high scores, replay, the sound channel pool, the
 * song table, settings with push notifications, flag choice and device-quality fitting. Builders
 * such as Options, Title, HighScores and Bar assemble the screens a test needs on top of
 * HorseRunScene.Build, some using reflection to fill groups of fields by name or type. Tests that
 * need the leaderboard start a LeaderboardServer in a using declaration.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Part002ScreenTests
{
	public Part002ScreenTests() { Host.Reset(); }

	/// <summary>What a tab or toggle shows: its highlight in the selected colour.</summary>
	static bool Lit(UI_Selection s) => s.highlight.color == s.selectedColor;

	/// <summary>
	/// Tests treat source 0 as music (it loops), source 1 as the end-screen and paused channel, and
	/// sources from 2 on as effect channels.
	/// </summary>
	static AudioSource[] Channels => AudioManager.SharedInstance.GetComponents<AudioSource>();

	/// <summary>
	/// Reflection fills the nine button fields by name, each with a UI_Selection on its own child,
	/// before Scene.Wire runs and the costume prices are set.
	/// </summary>
	internal static UI_InGameOptionsMenu Options(HorseRunScene scene)
	{
		var menu = Scene.Make("Options");
		var options = Scene.Add<UI_InGameOptionsMenu>(menu);
		foreach (var name in new[] { "PowerUpsButton", "OutfitsButton", "MusicButton", "AchivementsButton", "BookButton", "SettingsButton", "BackButton", "CreditsButton", "WebPageButton" })
			typeof(UI_InGameOptionsMenu).GetField(name).SetValue(options, Scene.Wire(Scene.Add<UI_Selection>(Scene.Make(name, parent: menu.transform).On())));
		Scene.Wire(options);
		// Costume one costs 100 gems and costume two 300, stored under Costume1 and Costume2.
		options.CostumeOne.PrefName = "Costume1"; options.CostumeOne.CostToBuy = 100;
		options.CostumeTwo.PrefName = "Costume2"; options.CostumeTwo.CostToBuy = 300;
		menu.On();
		return options;
	}

	[Fact]
	public void SplashTapsThroughRestoresTheOutfitAndLogsInOnLaterRuns()
	{
		// A saved country and dress make this a later start: the outfit is restored and the
		// country screen is skipped.
		PlayerPrefs.SetString("Country", "Brazil");
		PlayerPrefs.SetInt("LastDress", 0);
		// The using declaration stops the server when the test ends.
		using var server = new LeaderboardServer();
		var splash = Part002.BuildSplash(server.Address);
		Assert.Equal("Outfit1", splash.aiDressObjects[0].sharedMesh.name);

		// Taps count only after 0.5 s, so the test waits 0.6 s before each one.
		Host.Run(0.6f);
		Host.Click(splash.ScreenButton.gameObject);
		Host.Run(0.6f);
		Assert.True(splash.Ai.entered, "a tap after 0.5 s skips the first splash");
		Host.Click(splash.ScreenButton.gameObject);
		Assert.False(splash.CountrySelectTween.entered);
		// Scene.Await waits until the HorseRun load is requested, by which time the server has
		// seen one player.
		Assert.True(Scene.Await(() => Host.LevelRequests.Contains("HorseRun")), "logged in and loading");
		Assert.Equal(1, server.Players);
		Assert.StartsWith("Loading", splash.LoadText.text);
	}

	[Fact]
	public void PersistantManagersCreateEachMissingManagerOnceAndTheySurviveLoads()
	{
		// The registered HorseRun level builds the UI and PersistantManagers again, so the load
		// below brings a second PersistantManagers.
		Host.RegisterLevel("HorseRun", () => { Scene.Screen<UI_IngameManager>("UI"); Scene.Screen<PersistantManagers>("PersistantManagers", Prefabs); });
		Scene.Screen<UI_IngameManager>("UI");
		Scene.Screen<PersistantManagers>("PersistantManagers", Prefabs);
		Host.Step();
		var game = AiGameManager.Instance;
		Assert.NotNull(game);
		Assert.NotNull(Distance.Instance);
		Assert.NotNull(ScoreManager.Instance);
		Assert.NotNull(ItemManager.Instance);
		// After the load and two frames the first AiGameManager is kept and only one of each
		// manager exists.
		Application.LoadLevel("HorseRun");
		Host.Step();
		Host.Step();
		Assert.Same(game, AiGameManager.Instance);
		Assert.Single(Object.FindObjectsOfType<AiGameManager>());
		Assert.Single(Object.FindObjectsOfType<Distance>());
		Assert.Single(Object.FindObjectsOfType<ScoreManager>());
	}

	/// <summary>
	/// Each manager comes from its own prefab holding that one component.
	/// </summary>
	static void Prefabs(PersistantManagers p)
	{
		GameObject Prefab<T>(string name) where T : Component { var go = Scene.Make(name); Scene.Wire(Scene.Add<T>(go)); return Host.Prefab(go); }
		p.GameManager = Prefab<AiGameManager>("GameManager").GetComponent<AiGameManager>();
		p.distance = Prefab<Distance>("Distance").GetComponent<Distance>();
		p.items = Prefab<ItemManager>("Items").GetComponent<ItemManager>();
		p.score = Prefab<ScoreManager>("Score").GetComponent<ScoreManager>();
	}

	/// <summary>
	/// Builds the title screen wired to the scene's camera and follower.
	/// </summary>
	static UI_Title_Screen_Manager Title(HorseRunScene scene) => Scene.Screen<UI_Title_Screen_Manager>("Title", t =>
	{
		t.MotionCamera = scene.Camera;
		t.FMP = scene.Follower;
	});

	[Fact]
	public void TitleStartsTheRunOpensOptionsAndComesBack()
	{
		Host.RegisterResource("FREE_AT_LAST_NORMAL", AudioClip.Blank("FREE_AT_LAST_NORMAL", 100f));
		var scene = HorseRunScene.Build();
		var title = Title(scene);
		var options = Options(scene);
		Host.Run(0.6f);
		// After 0.6 s the title has entered and the ad banner is not yet shown.
		Assert.True(title.TitleScreenTween.entered);
		Assert.False(scene.Game.AdBanner.GetComponent<AdBanner>().shown);

		// The menu button swaps the title for options opened on the power-ups tab; back reverses
		// it.
		Host.Click(title.MenuButton.gameObject);
		Host.Run(1.2f);
		Assert.True(options.InOptions && options.MainOptionBar.entered && options.PowerUpTween.entered);
		Assert.False(title.TitleScreenTween.entered);
		Host.Click(options.BackButton.gameObject);
		Host.Run(0.6f);
		Assert.False(options.InOptions);
		Assert.True(title.TitleScreenTween.entered);

		scene.Game.AdBanner.SetActive(false); // a banner left switched off is switched on by the start
		// Starting runs distance, unpauses follower and camera, shows the banner and plays the
		// start song. It also shows the tutorial once and saves "Has Seen".
		Host.Click(title.HorseStartButton.gameObject);
		Host.Run(1.5f);
		Assert.True(scene.Distance.running && !scene.Follower.paused && !scene.Camera.paused);
		Assert.True(scene.Game.AdBanner.GetComponent<AdBanner>().shown);
		Assert.Equal("FREE_AT_LAST_NORMAL", AudioManager.SharedInstance.SongNamePlaying());
		Assert.True(scene.Ui.TutorialLR.entered, "the tutorial shows the first time");
		Assert.Equal("Has Seen", PlayerPrefs.GetString("Tutorial"));

		// With checkpoint 3 saved, the start button opens the map instead, and MapBack returns to
		// the title.
		PlayerPrefs.SetInt("Checkpoint", 3);
		Host.Click(title.MapBack.gameObject);
		Host.Click(title.HorseStartButton.gameObject);
		Host.Run(0.6f);
		Assert.True(title.MapScreenTween.entered, "with a checkpoint reached the map opens");
		Host.Click(title.MapBack.gameObject);
		Host.Run(0.6f);
		Assert.True(title.TitleScreenTween.entered && title.MapScreenTween.exited);
		Scene.NoErrors();
	}

	[Fact]
	public void CheckpointMapColoursByProgressAndStartsFromAPaidCheckpoint()
	{
		var scene = HorseRunScene.Build();
		var title = Title(scene);
		// Each checkpoint is a child of the title screen with number n.
		UI_Checkpoint Point(int n) => Scene.Screen<UI_Checkpoint>("Checkpoint" + n, c => c.CheckpointNumber = n, title.transform);
		var reached = Point(2);
		var locked = Point(7);
		// Progress 4 colours checkpoint 2 cyan as reached and 7 red as locked, and checkpoint 2 is
		// labelled with a price of 1.
		PlayerPrefs.SetInt("Checkpoint", 4);
		scene.Items.CoinCount = 0;
		Host.RegisterResource("SFX_FE_back03", AudioClip.Blank("SFX_FE_back03"));
		Host.Step();
		Host.Click(title.HorseStartButton.gameObject);
		Assert.Equal(Color.cyan, reached.CheckpointSprite.color);
		Assert.Equal(Color.red, locked.CheckpointSprite.color);
		Assert.Equal("X 1", reached.CheckpointLabel.text);

		// With no coins the click loads nothing and plays the back sound.
		Host.Click(reached.Button.gameObject);
		Assert.Empty(Host.LevelRequests);
		Assert.Contains(Channels, c => c.isPlaying && c.clip.name == "SFX_FE_back03");

		// With 3 coins the click costs 1, sets art number 2, marks the checkpoint used and loads
		// HorseRun within 2 s.
		scene.Items.CoinCount = 3;
		Host.Click(reached.Button.gameObject);
		Assert.Equal(2, scene.Items.CoinCount);
		Assert.Equal(2, scene.Game.currentArtNum);
		Assert.True(scene.Game.CheckpointUsed);
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Contains("HorseRun"), 2f));
	}

	[Fact]
	public void OptionsSwitchTabsShowCreditsAndGoBackAlsoWithTheBackKey()
	{
		var scene = HorseRunScene.Build();
		var title = Title(scene);
		var options = Options(scene);
		var back = Scene.Screen<UI_AndroidBack_HorseRun>("AndroidBack");
		Host.Step();
		// Opening options lights the power-ups tab first.
		options.OpenOptions();
		Host.Run(1.2f);
		Assert.True(Lit(options.PowerUpsButton));

		// A tab click exits the current tween, enters the new one and moves the highlight.
		Host.Click(options.MusicButton.gameObject);
		Host.Run(1.2f);
		Assert.Same(options.MusicTween, options.currentMenu);
		Assert.True(options.MusicTween.entered && options.PowerUpTween.exited);
		Assert.True(Lit(options.MusicButton) && !Lit(options.PowerUpsButton));
		Host.Click(options.SettingsButton.gameObject);
		Host.Run(1.2f);
		Assert.True(options.SettingsTween.entered && options.MusicTween.exited);

		// The credits panel is moved away so that the back key's reset to y -140 can be seen.
		options.CreditsPanel.localPosition = new Vector3(0, 500, 0);
		Host.Click(options.CreditsButton.gameObject);
		Host.Run(0.6f);
		Assert.True(options.CreditsTween.entered && options.SettingsTween.exited);
		// Escape steps back one screen per press: credits to settings, then out of options to the
		// title, then quit.
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false);
		Host.Run(1.1f);
		Assert.True(options.CreditsTween.exited && options.SettingsTween.entered);
		Assert.Equal(new Vector3(0, -140, 0), options.CreditsPanel.localPosition);
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false);
		Host.Run(0.6f);
		Assert.False(options.InOptions);
		Assert.True(title.TitleScreenTween.entered);
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false);
		Assert.True(Application.quitRequested, "back on the title screen quits");

		// Host.Reset clears the scene mid-test so the splash back handler is checked on its own.
		Host.Reset();
		Scene.Screen<UI_AndroidBackButtonSplash>("SplashBack");
		Host.SetKey(KeyCode.Escape, true); Host.Step();
		Assert.True(Application.quitRequested);
		Scene.NoErrors();
	}

	/// <summary>
	/// Builds a power-up bar with five toggle pips as its children.
	/// </summary>
	static GameObject Bar(string name)
	{
		var bar = Scene.Make(name);
		for (int i = 0; i < 5; i++) Scene.Add<UIToggle>(Scene.Make("Pip" + i, parent: bar.transform).On());
		Scene.Add<UIPowerupBar>(bar);
		return bar.On();
	}

	[Fact]
	public void ShopBuysALevelForItsPriceUpToFive()
	{
		var scene = HorseRunScene.Build();
		var shop = Scene.Screen<UIPowerups>("Shop", p =>
		{
			// ShieldBar is set first. Reflection then gives every other empty bar field a bar,
			// every UISprite[] field one sprite and every field ending in Emitter an FXManager
			// object.
			p.ShieldBar = Bar("ShieldBar").GetComponent<UIPowerupBar>();
			foreach (var f in typeof(UIPowerups).GetFields().Where(f => f.FieldType == typeof(UIPowerupBar) && f.GetValue(p) == null)) f.SetValue(p, Bar(f.Name).GetComponent<UIPowerupBar>());
			foreach (var f in typeof(UIPowerups).GetFields().Where(f => f.FieldType == typeof(UISprite[])))
				f.SetValue(p, new[] { Scene.Add<UISprite>(Scene.Make(f.Name, parent: p.transform).On()) });
			foreach (var f in typeof(UIPowerups).GetFields().Where(f => f.Name.EndsWith("Emitter")))
			{
				var fx = Scene.Make(f.Name); Scene.Add<FXManager>(fx); f.SetValue(p, fx.On());
			}
		});
		// With 4000 gems, the first shield level costs 1500 and the next 2000.
		scene.Items.GemCount = 4000;
		Host.Step();
		Assert.Equal("1500", shop.ShieldLabel.text);
		// Buying level 1 leaves 2500 gems, lights pip 0 only, starts the emitter and sets the item
		// manager's level.
		Host.Click(shop.ShieldBuy.gameObject);
		Assert.Equal(1, PlayerPrefs.GetInt("ShieldLevel"));
		Assert.Equal(2500f, scene.Items.GemCount);
		Assert.Equal("2000", shop.ShieldLabel.text);
		Assert.Equal("2500", shop.GemDisplay.text);
		Assert.True(shop.ShieldBar.MyToggles[0].value && !shop.ShieldBar.MyToggles[1].value);
		Assert.True(shop.ShieldEmitter.GetComponent<FXManager>().emitting);
		Assert.Equal(1, scene.Items.shieldLevel);
		// The second buy costs 2000 and leaves 500; the third, short of funds, leaves the level at
		// 2.
		Host.Click(shop.ShieldBuy.gameObject);
		Assert.Equal(500f, scene.Items.GemCount);
		Host.Click(shop.ShieldBuy.gameObject);
		Assert.Equal(2, PlayerPrefs.GetInt("ShieldLevel"));

		// From speed level 4 one buy shows Max; 10000 ending at 6500 means it cost 3500 and the
		// next click spent nothing.
		PlayerPrefs.SetInt("SpeedLevel", 4);
		scene.Items.GemCount = 10000;
		shop.SetUpScreen();
		Host.Click(shop.SpeedBuy.gameObject);
		Assert.Equal("Max", shop.SpeedLabel.text);
		Host.Click(shop.SpeedBuy.gameObject);
		Assert.Equal(6500f, scene.Items.GemCount);
		Scene.NoErrors();
	}

	[Fact]
	public void CostumesUnlockWithGemsAndDressTheRunner()
	{
		var scene = HorseRunScene.Build();
		var options = Options(scene);
		// The runner gets one dress renderer and a second dress mesh named Outfit1.
		var dress = Scene.Add<SkinnedMeshRenderer>(Scene.Make("Body", parent: scene.Runner.transform).On());
		scene.Runner.aiDressObjects = new[] { dress };
		scene.Runner.aiDress2.sharedMesh = new Mesh { name = "Outfit1" };
		scene.Items.GemCount = 150;
		Host.Step();
		// Costume 0 starts selected and costume 1 shows its price.
		Assert.Equal(Color.white, options.CostumeZero.Backdrop.color);
		Assert.Equal("100", options.CostumeOne.Label.text);

		// Costume two at 300 is beyond 150 gems: LastDress becomes 2 and no gems are spent.
		Host.Click(options.CostumeTwo.Button.gameObject);
		Assert.Equal(2, PlayerPrefs.GetInt("LastDress"));
		Assert.Equal(150f, scene.Items.GemCount);
		// Costume one costs 100, so 150 - 100 = 50 gems are saved. Costume1 is marked owned, the
		// runner is dressed in Outfit1 and the backdrops swap.
		Host.Click(options.CostumeOne.Button.gameObject);
		Assert.Equal(1, PlayerPrefs.GetInt("LastDress"));
		Assert.Equal(1, PlayerPrefs.GetInt("Costume1"));
		Assert.Equal(50f, PlayerPrefs.GetFloat("Gems"));
		Assert.Equal("Outfit1", dress.sharedMesh.name);
		Assert.Equal(Color.white, options.CostumeOne.Backdrop.color);
		Assert.Equal(Color.grey, options.CostumeZero.Backdrop.color);
		// Choosing an owned costume again costs nothing.
		Host.Click(options.CostumeZero.Button.gameObject);
		Host.Click(options.CostumeOne.Button.gameObject);
		Assert.Equal(50f, scene.Items.GemCount);
		Assert.Equal(1, AiGameManager.Instance.dressNum);
		Scene.NoErrors();
	}

	static UI_ScoreSumit Leaderboard(string address) => Scene.Screen<UI_ScoreSumit>("ScoreSumit", u => u.serverAddress = address);

	/// <summary>
	/// Builds a table of ten score rows and a manager that lists it.
	/// </summary>
	static UI_HighScore HighScores()
	{
		var table = Scene.Make("HighScores");
		var scores = Scene.Add<UI_HighScore>(table, t => t.UIscores = Enumerable.Range(0, 10).Select(i => Scene.Wire(Scene.Add<UI_HighscoreHolder>(Scene.Make("Row" + i, parent: table.transform).On()))).ToArray());
		Scene.Screen<UI_HighscoreManager>("HighscoreManager", m => m.Tables = new[] { scores });
		table.On();
		return scores;
	}

	static void Back()
	{
		Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false);
	}

	[Fact]
	public void EndOfRunPausesShowsTheEndScreenCountsUpKeepsHighScoresAndGoesHome()
	{
		using var server = new LeaderboardServer();
		PlayerPrefs.SetString("Country", "Chile");
		var scene = HorseRunScene.Build();
		Leaderboard(server.Address);
		var table = HighScores();
		var rewards = Scene.Screen<UI_RewardsScreen>("Rewards", r => r.Leaderboard = Part002ServiceTests.Rows(1));
		Scene.Screen<UI_MapParent>("Map");
		Host.Run(0.5f);
		Scene.NoErrors();
		// The default top score is 100000 with the current culture's group separator, taken from
		// 1000 in n0 format: with "1.000" the label reads "100.000".
		Assert.Equal("100,000".Replace(",", 1000.ToString("n0").Substring(1, 1)), table.UIscores[0].ScoreLabel.text);
		scene.StartRun();
		Host.Run(1f);

		// Pausing sets timeScale to 0, so the runner's z stays put over 0.5 s; resume sets it back
		// to 1.
		Host.Click(scene.Ui.PauseButton.gameObject);
		Host.Run(0.6f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(scene.Ui.PauseMenuTween.entered);
		float z = scene.Runner.transform.position.z;
		Host.Run(0.5f);
		Assert.Equal(z, scene.Runner.transform.position.z);
		Host.Click(scene.Ui.ResumeButton.gameObject);
		Assert.Equal(1f, Time.timeScale);

		// The end screen shows distance floored with " M" and the score in n0 format.
		scene.Score.AddScore(123456);
		Host.Touch(scene.Runner.gameObject, Scene.Body("WallTrig", "WallTrig"));
		Host.Run(0.6f);
		Assert.True(scene.Ui.EndScreenTween.entered);
		Assert.Equal(Mathf.FloorToInt(scene.Distance.count) + " M", scene.Ui.EndScreenDistance.text);
		Assert.Equal(123456.ToString("n0"), scene.Ui.EndScreenScore.text);

		// The first home click shows the e-mail offer; the second goes on to the rewards.
		Host.Click(scene.Ui.EndHomeButton.gameObject);
		Host.Run(0.6f);
		Assert.True(scene.Ui.EmailTween.entered, "the e-mail offer comes first once");
		Host.Click(scene.Ui.EndHomeButton.gameObject);
		// most keeps the largest value the reward label showed while counting up, so the test can
		// check it stopped at 123456.
		int most = 0;
		Assert.True(Scene.Await(() =>
		{
			if (int.TryParse(scene.Ui.RewardScore.text, System.Globalization.NumberStyles.Number, null, out int shown)) most = System.Math.Max(most, shown);
			return rewards.Leaderboard[0].Score.text == "123456" && scene.Ui.RewardScore.text == 123456.ToString("n0");
		}));
		Assert.Equal(123456, most);
		// The uploaded row carries the saved country as its flag.
		Assert.Equal("Chile", rewards.Leaderboard[0].Flag.spriteName);
		Assert.True(scene.Ui.RewardsTween.entered);
		// The new score takes slot 0 and the old 100000 moves to slot 1.
		Assert.Equal(123456, PlayerPrefs.GetInt("Highscore0"));
		Assert.Equal(100000, PlayerPrefs.GetInt("Highscore1"));
		Assert.Equal("1", table.UIscores[0].RankLabel.text);
		Assert.Equal(123456.ToString("n0"), table.UIscores[0].ScoreLabel.text);

		// Going home resets difficulty to Easy, clears the checkpoint flag and distance, and
		// reloads HorseRun.
		scene.Game.SetDifficulty(Difficulty.Hard);
		Host.Click(scene.Ui.HomeButton.gameObject);
		Assert.Equal(Difficulty.Easy, scene.Hazards.currentDifficulty);
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Contains("HorseRun"), 2f));
		Assert.False(scene.Game.CheckpointUsed);
		Assert.Equal(0f, Distance.Instance.count);
	}

	[Fact]
	public void ReplayReloadsTheRunEvenWithoutAPause()
	{
		var scene = HorseRunScene.Build();
		Host.Run(0.5f);
		scene.StartRun();
		Host.Run(0.5f);
		Host.Touch(scene.Runner.gameObject, Scene.Body("WallTrig", "WallTrig"));
		Host.Run(0.6f);
		// Replay without a pause still leaves timeScale 1 and reloads with ReplayGame and
		// CheckpointUsed set.
		Host.Click(scene.Ui.ReplayButton.gameObject);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Contains("HorseRun"), 2f));
		Assert.True(scene.Game.ReplayGame && scene.Game.CheckpointUsed);
	}

	[Fact]
	public void SoundChannelsReusePickIdleStealByPriorityAndPause()
	{
		// Each clip lasts 10 s, so 10.5 s later every effect has finished.
		foreach (var n in new[] { "A", "B", "C", "D", "E", "F", "G", "SONG", "SFX_Run_EndFF" }) Host.RegisterResource(n, AudioClip.Blank(n, 10f));
		var scene = HorseRunScene.Build();
		var audio = AudioManager.SharedInstance;
		Host.Step();
		var sfx = Channels.Skip(2).ToArray();
		// The same clip asked for twice plays on one channel only.
		audio.SoundName("A", 0.5f);
		audio.SoundName("A", 0.5f);
		Assert.Single(sfx, c => c.clip != null && c.clip.name == "A");
		// Six different sounds keep every effect channel playing.
		foreach (var n in new[] { "B", "C", "D", "E", "F" }) audio.SoundName(n, 0.5f);
		Assert.All(sfx, c => Assert.True(c.isPlaying));
		// A new sound takes the channel with the lowest priority number only when its own number
		// is higher. 50 is below the lowest, 60, and is refused, while 80 takes channel 3 from the
		// 60.
		int[] priorities = { 128, 100, 128, 60, 128, 128 };
		for (int i = 0; i < sfx.Length; i++) sfx[i].priority = priorities[i];
		Assert.Null(audio.SoundName("G", 0.5f, false, 50));
		Assert.NotNull(audio.SoundName("G", 0.5f, false, 80));
		Assert.Equal("G", sfx[3].clip.name);
		// End-screen pause plays SFX_Run_EndFF on source 1 and pauses the effects; unpausing
		// resumes them.
		audio.EndScreenPause(true);
		Assert.True(Channels[1].isPlaying && Channels[1].clip.name == "SFX_Run_EndFF");
		Assert.All(sfx, c => Assert.False(c.isPlaying));
		audio.EndScreenPause(false);
		Assert.All(sfx, c => Assert.True(c.isPlaying));
		Host.Run(10.5f);
		Assert.All(sfx, c => Assert.False(c.isPlaying));

		// Music loops on source 0; PauseMusic returns true when it pauses and false when it
		// resumes.
		Assert.True(audio.Music("SONG"));
		Assert.True(audio.musicPlaying && Channels[0].loop);
		Assert.True(audio.PauseMusic());
		Assert.False(audio.musicPlaying);
		Assert.False(audio.PauseMusic());
		Assert.True(audio.musicPlaying);
		// While paused, a sound goes to source 1, and music stays stopped until Pause(false).
		audio.Pause(true);
		audio.SoundName("A", 0.5f);
		Assert.Equal("A", Channels[1].clip.name);
		Assert.False(audio.musicPlaying);
		audio.Pause(false);
		Assert.True(audio.musicPlaying);
		// Setting maxVolume to 0.8 leaves a music volume of 0.3 as it is.
		audio.musicVolume = 0.3f;
		audio.maxVolume = 0.8f;
		Assert.Equal(0.3f, audio.musicVolume, 2);
		// Muting sets the listener volume to 0, and MusicFadeOut brings music volume to 0 within
		// 1.2 s.
		audio.muted = true;
		Assert.Equal(0f, AudioListener.volume);
		audio.MusicFadeOut(1f);
		Host.Run(1.2f);
		Assert.Equal(0f, audio.musicVolume, 2);
		Scene.NoErrors();
	}

	[Fact]
	public void SongTableListsUnlocksAndPreviewsSongs()
	{
		Host.RegisterResource("FREE_AT_LAST_NORMAL", AudioClip.Blank("FREE_AT_LAST_NORMAL", 100f));
		Host.RegisterResource("DIE_YOUNG_ORCH", AudioClip.Blank("DIE_YOUNG_ORCH", 100f));
		var scene = HorseRunScene.Build();
		Options(scene);
		var title = Title(scene);
		Host.Step();
		var rows = MusicManager.Instance.SongTable.GetComponentsInChildren<UI_SongPrefab>();
		Assert.Equal(new[] { "0_SongData", "1_SongData", "Flight_SongData", "Menu_SongData" }, rows.Select(r => r.name).OrderBy(n => n).ToArray());
		// Song 1 starts locked and tinted.
		var locked = rows.Single(r => r.name == "1_SongData");
		Assert.False(locked.Unlocked);
		Assert.True(locked.Tint);

		scene.StartRun();
		Host.Run(3f);
		// UnlockSong marks the playlist entry and saves the song name plus "Unlocked" as 1; the
		// song is playing 5.5 s later.
		MusicManager.Instance.UnlockSong("DIE_YOUNG_ORCH");
		Assert.True(MusicManager.Instance.Playlist[1].unlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("DIE_YOUNG_ORCH" + "Unlocked"));
		Host.Run(5.5f);
		Assert.Equal("DIE_YOUNG_ORCH", AudioManager.SharedInstance.SongNamePlaying());

		var free = rows.Single(r => r.name == "0_SongData");
		// A preview click plays the song and shows the play symbol after a frame; a second click
		// pauses it.
		Host.Click(free.SongPreview.gameObject);
		Assert.Equal("FREE_AT_LAST_NORMAL", AudioManager.SharedInstance.SongNamePlaying());
		Host.Step();
		Assert.True(free.PlaySymbol.activeSelf);
		Host.Click(free.SongPreview.gameObject);
		Assert.False(AudioManager.SharedInstance.musicPlaying);
		Assert.True(MusicManager.Instance.Paused);
	}

	[Fact]
	public void SettingsSaveMusicSoundAndPushForTheNextStart()
	{
		Host.RegisterResource("SONG", AudioClip.Blank("SONG", 100f));
		var scene = HorseRunScene.Build();
		var push = Scene.Screen<PushHandler>("Push");
		var settings = Scene.Screen<UI_SettingsMenu>("Settings");
		Host.Step();
		// Two notifications are scheduled at start, and music and push show as on.
		Assert.Equal(2, ELANManager.Scheduled.Count);
		Assert.True(Lit(settings.MusicOn) && !Lit(settings.MusicOff));
		Assert.True(Lit(settings.PushOn));

		// Switching everything off clears the schedule, saves Notify 0 and mutes the music source.
		settings.MusicPressOff();
		settings.SoundPressOff();
		settings.PushOffPress();
		Assert.Empty(ELANManager.Scheduled);
		Assert.Equal(0, PlayerPrefs.GetInt("Notify"));
		AudioManager.SharedInstance.Music("SONG");
		Assert.True(Channels[0].mute);

		// New screens read the saved off state back.
		Object.Destroy(settings.gameObject);
		Object.Destroy(push.gameObject);
		Host.Step();
		Scene.Screen<PushHandler>("Push2");
		var next = Scene.Screen<UI_SettingsMenu>("Settings2");
		Host.Step();
		Assert.True(Lit(next.MusicOff) && Lit(next.SoundOff) && Lit(next.PushOff));
		Assert.Empty(ELANManager.Scheduled);
		// PushOn pressed twice still leaves two notifications: one repeating every day and one
		// firing once after 2 hours.
		next.PushOnPress();
		next.PushOnPress();
		Assert.Equal(2, ELANManager.Scheduled.Count);
		Assert.Contains(ELANManager.Scheduled, n => n.repetitionTypeTime == EnumTimeType.EnumTimeType_days && n.repetition == 1);
		var once = ELANManager.Scheduled.Single(n => n.repetition == 0);
		Assert.Equal((EnumTimeType.EnumTimeType_hours, 2), (once.delayTypeTime, once.delay));

		// The UIMusic toggles save the same settings, so a third settings screen shows both as on.
		var toggles = Scene.Screen<UIMusic>("Toggles");
		Host.Click(toggles.MusicOn.gameObject);
		Host.Click(toggles.SoundOn.gameObject);
		Assert.False(Channels[0].mute);
		var third = Scene.Screen<UI_SettingsMenu>("Settings3");
		Host.Step();
		Assert.True(Lit(third.MusicOn) && Lit(third.SoundOn), "both screens save one meaning");
		Scene.NoErrors();
	}

	[Fact]
	public void FlagClickSavesCountryFlagAndRegionAndRegionCheckOpensItsPanel()
	{
		using var server = new LeaderboardServer();
		var scene = HorseRunScene.Build();
		Leaderboard(server.Address);
		var map = Scene.Screen<UI_MapParent>("Map");
		// The in-game flag is a UI_FlagSwitch on a sprite and shows the chosen country.
		var inGame = Scene.Make("InGameFlag"); Scene.Add<UISprite>(inGame); map.InGame = Scene.Add<UI_FlagSwitch>(inGame, f => f.Flag = Scene.Add<UIAtlas>(Scene.Make("AI_Game_MapScreen").On())); inGame.On();
		map.FE = null;
		var europe = Scene.Make("Europe", parent: map.transform);
		// Builds a flag under Europe: a holder with the country's sprite and a UI_Flag pointing at
		// it.
		UI_Flag Flag(string country)
		{
			var holder = Scene.Make(country + "Holder", parent: europe.transform);
			var sprite = Scene.Add<UISprite>(Scene.Make(country + "Sprite", parent: holder.transform).On(), sp => { sp.spriteName = country; sp.atlas = Scene.Add<UIAtlas>(Scene.Make("AI_Game_MapScreen").On()); });
			var flag = Scene.Add<UI_Flag>(Scene.Make(country, parent: holder.transform).On(), f => { f.Country = country; f.Flag = sprite; });
			holder.On();
			return flag;
		}
		europe.On();
		var france = Flag("France");
		var spain = Flag("Spain");
		Host.Step();
		map.europe.Enter();
		Host.Run(0.6f);
		// Clicking France saves country, flag name and region, lights France, greys Spain and
		// updates the in-game flag.
		Host.Click(france.gameObject);
		Assert.Equal("France", PlayerPrefs.GetString("Country"));
		Assert.Equal("France", PlayerPrefs.GetString("FlagName"));
		Assert.Equal("Europe", PlayerPrefs.GetString("Region"));
		Assert.Equal(Color.white, france.Flag.color);
		Assert.Equal(Color.gray, spain.Flag.color);
		Assert.Equal("France", map.InGame.GetComponent<UISprite>().spriteName);

		map.europe.Exit();
		// Clicking the region check reopens the Europe panel after it was closed.
		var check = Scene.Screen<UI_Regioncheck>("RegionCheck", r => r.europe = map.europe);
		Host.Run(0.6f);
		Host.Click(check.gameObject);
		Host.Run(0.6f);
		Assert.True(map.europe.entered);
	}

	[Fact]
	public void DeviceFitRatesTheDevicePrunesPlatformWidgetsStretchesAndClicks()
	{
		Host.RegisterResource("SFX_FE_forward03", AudioClip.Blank("SFX_FE_forward03"));
		var scene = HorseRunScene.Build();
		// 256 MB of memory and this device model give quality level 2.
		SystemInfo.systemMemorySize = 256;
		SystemInfo.deviceModel = "iPad2,1";
		Scene.Screen<QualitySwitcher>("Quality");
		Assert.Equal(2, QualitySettings.level);
		var heavy = Scene.Body("Heavy");
		var light = Scene.Make("Light");
		RenderSettings.fog = true;
		// The scene switcher then rates the device -1, destroys the heavy objects, shows the light
		// ones and turns fog off.
		Scene.Screen<QualitySwitcherScene>("QualityScene", q => { q.removeOnLowQuality = new[] { heavy }; q.turnOnLowQuality = new[] { light }; });
		Host.Step();
		Host.Step();
		Assert.Equal(-1, scene.Game.qualityRating);
		// A destroyed Unity object converts to false, which is what Assert.False checks here.
		Assert.False(heavy);
		Assert.True(light.activeSelf);
		Assert.False(RenderSettings.fog);

		var tableGo = Scene.Make("Table");
		var table = Scene.Add<UITable>(tableGo);
		var keep = Scene.Make("Keep", parent: tableGo.transform).On();
		// In this run the iOS-only and PC-only widgets are destroyed, leaving the table one child.
		var ios = Scene.Make("IOS", parent: tableGo.transform); Scene.Add<UI_IOSOnly>(ios); ios.SetActive(true);
		var pc = Scene.Make("PC", parent: tableGo.transform); Scene.Add<UI_PConly>(pc); pc.SetActive(true);
		tableGo.On();
		Host.Step();
		Assert.False(ios);
		Assert.False(pc);
		Assert.Single(table.transform.Cast<Transform>());

		// The UI camera covers 800 × 600 on layer 5, which the main camera then leaves out.
		var uiCam = Scene.Make("UICamera"); Scene.Add<Camera>(uiCam, c => { c.cullingMask = 1 << 5; c.pixelRect = new Rect(0, 0, 800, 600); }); uiCam.On();
		var root = Scene.Make("UI Root"); Scene.Add<UIRoot>(root, r => r.activeHeight = 720);
		Camera.main.cullingMask = ~(1 << 5);
		var panelGo = Scene.Make("Panel", parent: root.transform); panelGo.layer = 5;
		var panel = Scene.Add<UIPanel>(panelGo);
		// relativeSize (0.5, 1) stretches the clip area to 0.5 × 800 = 400 wide and 1 × 600 = 600
		// high.
		Scene.Add<UI_StretchPanelClipping>(panelGo, c => { c.style = UI_StretchPanelClipping.Style.Both; c.relativeSize = new Vector2(0.5f, 1f); });
		panelGo.SetActive(true);
		root.On();
		Host.Step(); Host.Step();
		Assert.Equal(400f, panel.clipRange.z, 1);
		Assert.Equal(600f, panel.clipRange.w, 1);

		// A UI_ButtonSound click plays the forward sound.
		var button = Scene.Live<UI_ButtonSound>("Button");
		Host.Click(button.gameObject);
		Assert.Contains(Channels, c => c.isPlaying && c.clip.name == "SFX_FE_forward03");
		Scene.NoErrors();
	}
}
