using System.Linq;
using UnityEngine;
using Xunit;

public class Part002ScreenTests
{
	public Part002ScreenTests() { Host.Reset(); }

	static AudioSource[] Channels => AudioManager.SharedInstance.GetComponents<AudioSource>();

	static T Screen<T>(string name, System.Action<T> set = null, Transform parent = null) where T : Component
	{
		var go = Scene.Make(name, parent: parent);
		var c = Scene.Add(go, set);
		Scene.Wire(c);
		go.On();
		return c;
	}

	static UI_InGameOptionsMenu Options(HorseRunScene scene)
	{
		var menu = Scene.Make("Options");
		var options = Scene.Add<UI_InGameOptionsMenu>(menu);
		foreach (var name in new[] { "PowerUpsButton", "OutfitsButton", "MusicButton", "AchivementsButton", "BookButton", "SettingsButton", "BackButton", "CreditsButton", "WebPageButton" })
			typeof(UI_InGameOptionsMenu).GetField(name).SetValue(options, Scene.Add<UI_Selection>(Scene.Make(name, parent: menu.transform).On()));
		Scene.Wire(options);
		options.CostumeOne.PrefName = "Costume1"; options.CostumeOne.CostToBuy = 100;
		options.CostumeTwo.PrefName = "Costume2"; options.CostumeTwo.CostToBuy = 300;
		menu.On();
		return options;
	}

	[Fact]
	public void SplashTapsThroughRestoresTheOutfitAndLogsInOnLaterRuns()
	{
		PlayerPrefs.SetString("Country", "Brazil");
		PlayerPrefs.SetInt("LastDress", 0);
		using var server = new LeaderboardServer();
		var dress = Scene.Add<SkinnedMeshRenderer>(Scene.Make("Dressed").On());
		var splash = Part002.BuildSplash(server.Address);
		var outfit = splash.aiDress1;
		Assert.Null(outfit);
		splash.aiDress1 = Scene.Add<SkinnedMeshRenderer>(Scene.Make("Outfit0").On(), r => r.sharedMesh = new Mesh { name = "Outfit0" });
		splash.aiDressObjects = new[] { dress };
		splash.ChangeDress(PlayerPrefs.GetInt("LastDress"));
		Assert.Equal("Outfit0", dress.sharedMesh.name);

		Host.Run(0.6f);
		Host.Click(splash.ScreenButton.gameObject);
		Assert.True(splash.Ai.entered || splash.Ai.tweenInProgress, "a tap after 0.5 s skips the first splash");
		Host.Run(0.6f);
		Host.Click(splash.ScreenButton.gameObject);
		Assert.False(splash.CountrySelectTween.entered);
		Assert.True(Scene.Await(() => Host.LevelRequests.Contains("HorseRun")), "logged in and loading");
		Assert.Equal(1, server.Players);
		Assert.StartsWith("Loading", splash.LoadText.text);
	}

	[Fact]
	public void PersistantManagersCreateEachMissingManagerOnceAndTheySurviveLoads()
	{
		Host.RegisterLevel("HorseRun", () => { Screen<UI_IngameManager>("UI"); Screen<PersistantManagers>("PersistantManagers", Prefabs); });
		Screen<UI_IngameManager>("UI");
		Screen<PersistantManagers>("PersistantManagers", Prefabs);
		Host.Step();
		var game = AiGameManager.Instance;
		Assert.NotNull(game);
		Assert.NotNull(Distance.Instance);
		Assert.NotNull(ScoreManager.Instance);
		Assert.NotNull(ItemManager.Instance);
		Application.LoadLevel("HorseRun");
		Host.Step();
		Host.Step();
		Assert.Same(game, AiGameManager.Instance);
		Assert.Single(Object.FindObjectsOfType<AiGameManager>());
		Assert.Single(Object.FindObjectsOfType<Distance>());
		Assert.Single(Object.FindObjectsOfType<ScoreManager>());
	}

	static void Prefabs(PersistantManagers p)
	{
		GameObject Prefab<T>(string name) where T : Component { var go = Scene.Make(name); Scene.Wire(Scene.Add<T>(go)); return Host.Prefab(go); }
		p.GameManager = Prefab<AiGameManager>("GameManager").GetComponent<AiGameManager>();
		p.distance = Prefab<Distance>("Distance").GetComponent<Distance>();
		p.items = Prefab<ItemManager>("Items").GetComponent<ItemManager>();
		p.score = Prefab<ScoreManager>("Score").GetComponent<ScoreManager>();
	}

	static UI_Title_Screen_Manager Title(HorseRunScene scene) => Screen<UI_Title_Screen_Manager>("Title", t =>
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
		Assert.True(title.TitleScreenTween.entered);
		Assert.False(scene.Game.AdBanner.GetComponent<AdBanner>().shown);

		Host.Click(title.MenuButton.gameObject);
		Host.Run(1.2f);
		Assert.True(options.InOptions && options.MainOptionBar.entered && options.PowerUpTween.entered);
		Assert.False(title.TitleScreenTween.entered);
		Host.Click(options.BackButton.gameObject);
		Host.Run(0.6f);
		Assert.False(options.InOptions);
		Assert.True(title.TitleScreenTween.entered);

		Host.Click(title.HorseStartButton.gameObject);
		Host.Run(1.5f);
		Assert.True(scene.Distance.running && !scene.Follower.paused && !scene.Camera.paused);
		Assert.True(scene.Game.AdBanner.GetComponent<AdBanner>().shown);
		Assert.Equal("FREE_AT_LAST_NORMAL", AudioManager.SharedInstance.SongNamePlaying());
		Assert.True(scene.Ui.TutorialLR.entered, "the tutorial shows the first time");
		Assert.Equal("Has Seen", PlayerPrefs.GetString("Tutorial"));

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
		UI_Checkpoint Point(int n) => Screen<UI_Checkpoint>("Checkpoint" + n, c => c.CheckpointNumber = n, title.transform);
		var reached = Point(2);
		var locked = Point(7);
		PlayerPrefs.SetInt("Checkpoint", 4);
		scene.Items.CoinCount = 0;
		Host.RegisterResource("SFX_FE_back03", AudioClip.Blank("SFX_FE_back03"));
		Host.Step();
		Host.Click(title.HorseStartButton.gameObject);
		Assert.Equal(Color.cyan, reached.CheckpointSprite.color);
		Assert.Equal(Color.red, locked.CheckpointSprite.color);
		Assert.Equal("X 1", reached.CheckpointLabel.text);

		Host.Click(reached.Button.gameObject);
		Assert.Empty(Host.LevelRequests);
		Assert.Contains(Channels, c => c.isPlaying && c.clip.name == "SFX_FE_back03");

		scene.Items.CoinCount = 3;
		Host.Click(reached.Button.gameObject);
		Assert.Equal(2, scene.Items.CoinCount);
		Assert.Equal(2, scene.Game.currentArtNum);
		Assert.True(scene.Game.CheckpointUsed);
		Assert.True(Host.RunUntil(() => Host.LevelRequests.Contains("HorseRun"), 2f));
	}
}
