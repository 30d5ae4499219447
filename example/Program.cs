// The start: builds the first scene of a part in code (what the scene file would hold), steps frames and
// prints what the game does, until it asks for the next level.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		// Any argument other than "002", or no argument at all, runs Part001.
		string part = args.Length > 0 ? args[0] : "001";
		// Lines are prefixed with scaled game time, six characters wide with two decimals: at 1.25
		// s a line reads "[  1.25s] ...".
		Host.Trace = line => Console.WriteLine($"[{Time.time,6:F2}s] {line}");
		return part == "002" ? Part002.Run() : Part001.Run();
	}
}

public static class Part001
{
	public static int Run()
	{
		// Call order sets the build indices, so Splash is level 0 and Level1 is level 1; neither
		// level gets a builder.
		Host.RegisterLevel("Splash");
		Host.RegisterLevel("Level1");
		var logoScreen = new GameObject("LogoScreen");
		var screenRenderer = logoScreen.AddComponent<MeshRenderer>();
		screenRenderer.material = new Material { name = "PublisherLogo" };
		var tikiLogo = new GameObject("TikiLogo");
		tikiLogo.AddComponent<MeshRenderer>().material = new Material { name = "Logo", color = new Color(1, 1, 1, 0) };
		var starter = new GameObject("Starter").AddComponent<Starter>();
		starter.logoScreen = logoScreen;
		starter.logoScreenTexture = new Texture2D { name = "GameLogo" };
		starter.tikiLogo = tikiLogo;
		starter.iPlay = true;

		Texture shown = screenRenderer.material.mainTexture;
		bool hidden = false;
		float alpha = 0;
		// At 0.05 s a frame and a time scale of 1, the 30 s cap is about 600 frames.
		while (Host.LevelRequests.Count == 0 && Time.time < 30f)
		{
			Host.Step(0.05f);
			if (Host.LevelRequests.Count > 0) break;
			if (screenRenderer.material.mainTexture != shown) { shown = screenRenderer.material.mainTexture; Host.Trace?.Invoke("logo screen shows texture " + shown.name); }
			if (!hidden && !logoScreen.activeSelf) { hidden = true; Host.Trace?.Invoke("logo screen hidden; logo fades in"); }
			float a = tikiLogo.renderer.material.color.a;
			// Comparing with the previous frame's alpha reports full alpha once, on the frame it
			// first reaches 1.
			if (a >= 1f && alpha < 1f) Host.Trace?.Invoke("logo fully shown (alpha 1)");
			alpha = a;
		}
		// The exit code is 0 when a level was requested and 1 when time ran out.
		return Host.LevelRequests.Count > 0 ? 0 : 1;
	}
}
