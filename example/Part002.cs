// Part 002's start: the splash scene built in code, with the leaderboard stand-in on 127.0.0.1 serving the
// scores and the song bundle. Steps frames until the game asks to load "HorseRun".
using System.Collections.Generic;
using UnityEngine;

public static class Part002
{
	public static int Run()
	{
		using var server = new LeaderboardServer();
		// The key matches the bundle path BuildSplash gives the downloader, serverAddress +
		// "/bundles/songs1".
		server.Bundles["songs1"] = new[] { "Song_Stage2", "Song_Stage3" };
		Host.Trace?.Invoke("leaderboard stand-in at " + server.Address);
		var splash = BuildSplash(server.Address);
		// Holds the last value traced for each key, so Watch traces a value only when it changes.
		var watched = new Dictionary<string, string>();
		void Watch(string what, string now)
		{
			if (watched.TryGetValue(what, out var was) && was == now) return;
			watched[what] = now;
			Host.Trace?.Invoke(what + ": " + now);
		}
		// The loop ends when the splash requests HorseRun or when 30 seconds of game time pass.
		// Run then returns 0 on success, else 1.
		while (!Host.LevelRequests.Contains("HorseRun") && Time.time < 30f)
		{
			Host.Step(0.05f);
			System.Threading.Thread.Sleep(5); // real time for the HTTP requests in flight
			foreach (var tween in Object.FindObjectsOfType<UI_TweenMenu>())
				Watch(tween.name, tween.entered ? "shown" : tween.exited ? "hidden" : "moving");
			Watch("label", splash.LoadText.text);
			Watch("songs downloaded", AssetBundleDownloader.Instance.done.ToString());
			// The "picked" key, stored with an empty value, makes this click happen only once. The
			// click reaches CloseCountry through the UIButtonMessage set up in BuildSplash.
			if (splash.CountrySelectTween.entered && !watched.ContainsKey("picked"))
			{
				watched["picked"] = "";
				Host.Trace?.Invoke("player confirms the country");
				Host.Click(GameObject.Find("ConfirmCountry"));
			}
		}
		return Host.LevelRequests.Contains("HorseRun") ? 0 : 1;
	}

	/// <summary>
	/// Objects start inactive so that components can be added and fields set before Awake runs on
	/// activation.
	/// </summary>
	static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static UI_TweenMenu Tween(string name, Transform parent, bool shown = false)
	{
		var go = Make(name, parent);
		var t = go.AddComponent<UI_TweenMenu>();
		// UI_TweenMenu.Awake reads startEntered to place the panel, so it must be set before the
		// object is activated.
		t.startEntered = shown;
		go.SetActive(true);
		return t;
	}

	/// <summary>The splash scene: its managers and the NGUI panels, with their inspector values.</summary>
	public static UI_SplashTransfer BuildSplash(string serverAddress)
	{
		Host.RegisterLevel("Splash");
		Host.RegisterLevel("HorseRun");
		Host.RegisterResource("SFX_Run_ambField", AudioClip.Blank("SFX_Run_ambField", 20f));

		var audio = Make("AudioManager");
		for (int i = 0; i < 8; i++) audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioListener>();
		audio.AddComponent<AudioManager>();
		audio.SetActive(true);

		var downloader = Make("AssetBundleDownloader");
		// AssetBundleDownloader.Awake sets done and downloading from bundleUrls.Length, so the
		// URLs go in before activation.
		downloader.AddComponent<AssetBundleDownloader>().bundleUrls = new[] { serverAddress + "/bundles/songs1" };
		downloader.SetActive(true);

		var scores = Make("ScoreSumit");
		scores.AddComponent<UI_ScoreSumit>().serverAddress = serverAddress;
		scores.SetActive(true);

		var root = Make("UI Root").transform;
		root.gameObject.SetActive(true);
		var button = Make("ScreenButton", root);
		button.AddComponent<UIButton>();
		button.SetActive(true);
		var label = Make("LoadText", root);
		label.AddComponent<UILabel>();
		label.SetActive(true);

		// The splash stays inactive until all its references are assigned, and it is activated
		// last.
		var splash = Make("SplashTransfer").AddComponent<UI_SplashTransfer>();
		splash.ScreenButton = button.GetComponent<UIButton>();
		splash.LoadText = label.GetComponent<UILabel>();
		splash.beltevia = Tween("PublisherSplash", root, true);
		splash.Background = Tween("Background", root, true);
		splash.Ai = Tween("GameSplash", root);
		splash.LoadingScreen = Tween("LoadingScreen", root);
		splash.CountrySelectTween = Tween("CountryPicker", root);
		splash.TopScoreTween = Tween("TopScores", root);
		// Each outfit renderer gets its own new mesh, named after its object.
		SkinnedMeshRenderer Outfit(string name)
		{
			var go = Make(name, root);
			var outfit = go.AddComponent<SkinnedMeshRenderer>();
			outfit.sharedMesh = new Mesh { name = name };
			go.SetActive(true);
			return outfit;
		}
		splash.aiDress1 = Outfit("Outfit1"); splash.aiDress2 = Outfit("Outfit2"); splash.aiDress3 = Outfit("Outfit3");
		splash.aiDressObjects = new[] { Outfit("AiModel") };
		// The confirm button sits under the country picker panel, and Run finds it by this name.
		var confirm = Make("ConfirmCountry", splash.CountrySelectTween.transform);
		var message = confirm.AddComponent<UIButtonMessage>();
		message.target = splash.gameObject;
		message.functionName = "CloseCountry";
		confirm.SetActive(true);
		splash.gameObject.SetActive(true);
		return splash;
	}
}
