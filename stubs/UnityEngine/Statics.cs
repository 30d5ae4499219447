// Stand-in for the engine's static services: Time, Input, Screen, PlayerPrefs (typed, in memory), Application
// (records level loads, quit, URLs and screenshots), Resources (what the host registered), Debug (the console),
// GUI (a Button is true only when the host clicks it), RenderSettings, SystemInfo, QualitySettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		internal static float fixedAccumulator;
		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = fixedAccumulator = 0;
			timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static void Reset() { axes.Clear(); held.Clear(); down.Clear(); up.Clear(); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		/// <summary>
		/// Any axis or button name that was never set reads as 0 or false in this stub, while Unity
		/// throws an ArgumentException for an input name not defined in its Input Manager.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);
		public static bool GetKey(KeyCode key) => held.Contains("key:" + key);
		public static bool GetKeyDown(KeyCode key) => down.Contains("key:" + key);
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool lockCursor { get; set; }
	}

	/// <summary>
	/// Values live only in this dictionary for the life of the process and are never written to
	/// disk, whereas Unity persists PlayerPrefs between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		public static bool HasKey(string key) => store.ContainsKey(key);
		public static void DeleteAll() => store.Clear();
		public static void SetInt(string key, int value) => store[key] = value;
		public static void SetFloat(string key, float value) => store[key] = value;
		public static void SetString(string key, string value) => store[key] = value ?? "";
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool quitRequested { get; private set; }
		public static readonly List<string> openedUrls = new List<string>();
		public static readonly List<string> screenshots = new List<string>();
		internal static void Reset() { loadedLevelName = ""; quitRequested = false; openedUrls.Clear(); screenshots.Clear(); }

		public static void LoadLevel(int index) => Host.RequestLevel(index, Host.LevelName(index));
		public static void LoadLevel(string name) => Host.RequestLevel(Host.LevelIndex(name), name);
		public static AsyncOperation LoadLevelAsync(int index) => Host.RequestLevel(index, Host.LevelName(index));
		public static AsyncOperation LoadLevelAsync(string name) => Host.RequestLevel(Host.LevelIndex(name), name);
		/// <summary>
		/// Unlike Unity, where Quit closes the running player, this only raises the quitRequested
		/// flag and traces the call; the process keeps running.
		/// </summary>
		public static void Quit() { quitRequested = true; Host.Trace?.Invoke("quit"); }
		public static void OpenURL(string url) { openedUrls.Add(url); Host.Trace?.Invoke("open " + url); }
		/// <summary>
		/// Only the file name is recorded; no image file is written, unlike Unity's
		/// CaptureScreenshot.
		/// </summary>
		public static void CaptureScreenshot(string file) { screenshots.Add(file); Host.Trace?.Invoke("screenshot " + file); }
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.LoadResource(path);
		public static Object Load(string path, Type type) { var o = Host.LoadResource(path); return type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Nothing is unloaded: the returned operation is already finished, whereas Unity's unload
		/// runs asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true, progress = 1 };
	}

	public static class Debug
	{
		/// <summary>Errors logged since the last Host.Reset (the engine's console error count).</summary>
		public static readonly List<string> Errors = new List<string>();
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Errors.Add(message?.ToString()); Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) => LogError(e.ToString());
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout, Ignore = 11, Used = 12 }

	public static class GUI
	{
		public static bool Button(Rect r, string text) => Host.guiClicks.Remove(text);
		public static bool Button(Rect r, Texture image) => image is not null && Host.guiClicks.Remove(image);
		/// <summary>
		/// Draws nothing, unlike Unity, which renders the label text.
		/// </summary>
		public static void Label(Rect r, string text) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
		internal static void Reset() { fog = false; fogColor = Color.gray; fogDensity = 0.01f; ambientLight = new Color(0.2f, 0.2f, 0.2f); skybox = null; }
		static RenderSettings() => Reset();
	}

	/// <summary>The device's description; the host sets it to play a given device.</summary>
	public static class SystemInfo
	{
		public static string deviceModel { get; set; }
		public static string operatingSystem { get; set; }
		public static int processorCount { get; set; }
		public static int systemMemorySize { get; set; }
		public static int graphicsMemorySize { get; set; }
		internal static void Reset()
		{
			deviceModel = "Stand-in PC"; operatingSystem = Environment.OSVersion.ToString(); processorCount = Environment.ProcessorCount;
			systemMemorySize = 4096; graphicsMemorySize = 1024;
		}
		static SystemInfo() => Reset();
	}

	public static class QualitySettings
	{
		public static int level { get; internal set; } = 3;
		public static void IncreaseLevel() { if (level < 5) level++; }
		public static void DecreaseLevel() { if (level > 0) level--; }
	}
}
