// The stand-in engine's host loop: steps frames (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
// OnGUI, end of frame, destroys, level loads), sets input, clicks objects, and keeps the scene builders and
// resources a real project's scenes and Resources folder would hold. Only the example and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Routines = new List<Coroutine>();
		class Pending { public MonoBehaviour owner; public string method; public float at, repeat; }
		static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> levelNames = new List<string>();
		static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
		internal static (int index, string name, AsyncOperation op)? pendingLevel;
		internal static readonly HashSet<object> guiClicks = new HashSet<object>();

		/// <summary>Every level the game asked to load, by name, in order.</summary>
		public static readonly List<string> LevelRequests = new List<string>();
		/// <summary>Written to the console as they happen when set.</summary>
		public static Action<string> Trace;

		/// <summary>Clears the scene, time, input, settings and registries.</summary>
		public static void Reset()
		{
			foreach (var go in Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			Objects.Clear(); Routines.Clear(); invokes.Clear(); destroys.Clear(); builders.Clear(); levelNames.Clear();
			resources.Clear(); LevelRequests.Clear(); guiClicks.Clear(); pendingLevel = null; Trace = null;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Application.Reset(); RenderSettings.Reset(); Debug.Errors.Clear();
			Screen.lockCursor = false; AudioListener.volume = 1f; SystemInfo.Reset(); QualitySettings.level = 3; ELANManager.Scheduled.Clear();
		}

		/// <summary>Names the levels of the build in index order, and what builds each in code.</summary>
		public static void RegisterLevel(string name, Action builder = null)
		{
			if (!levelNames.Contains(name)) levelNames.Add(name);
			if (builder != null) builders[name] = builder;
		}

		/// <summary>What Resources.Load(path) returns; a factory builds it (a prefab built in code).</summary>
		public static void RegisterResource(string path, Func<Object> make) => resources[path] = make;
		public static void RegisterResource(string path, Object asset) => resources[path] = () => asset;
		internal static Object LoadResource(string path) => resources.TryGetValue(path, out var make) ? make() : null;

		/// <summary>Turns an inactive object built in code into a prefab: out of the scene, active in its clones.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (var t in go.transform.SelfAndDescendants(true).ToList()) Objects.Remove(t.gameObject);
			go.activeSelfFlag = true;
			return go;
		}

		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void SetButton(string name, bool held)
		{
			bool was = Input.held.Contains(name);
			if (held && !was) { Input.held.Add(name); Input.down.Add(name); }
			if (!held && was) { Input.held.Remove(name); Input.up.Add(name); }
		}
		public static void SetKey(KeyCode key, bool held) => SetButton("key:" + key, held);
		/// <summary>A tap or click on an object: NGUI's OnClick message.</summary>
		public static void Click(GameObject go) => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		/// <summary>Physics' part: two colliders start (or stop) touching; both get OnTriggerEnter (or Exit).</summary>
		public static void Touch(GameObject a, GameObject b, bool enter = true)
		{
			string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
			a.SendMessage(message, b.collider, SendMessageOptions.DontRequireReceiver);
			b.SendMessage(message, a.collider, SendMessageOptions.DontRequireReceiver);
		}
		/// <summary>The next OnGUI's GUI.Button drawn with this content (text or texture) reports a click.</summary>
		public static void ClickGui(object content) => guiClicks.Add(content);

		public static void Step(float dt = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			Time.fixedAccumulator += Time.deltaTime;
			for (int n = 0; Time.fixedAccumulator >= Time.fixedDeltaTime && n < 5; n++)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				float keep = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				MoveBodies();
				Time.deltaTime = keep;
			}
			Each("Update");
			RunInvokes();
			RunRoutines(false);
			Each("LateUpdate");
			Each("OnGUI");
			guiClicks.Clear();
			RunRoutines(true);
			Input.EndFrame();
			RunDestroys();
			if (pendingLevel != null)
			{
				if (pendingLevel.Value.op.allowSceneActivation) LoadPendingLevel();
				else pendingLevel.Value.op.progress = 0.9f;
			}
		}

		/// <summary>Steps frames until the given time has passed on the unscaled clock.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end - 1e-6f) Step(dt);
		}

		/// <summary>Steps until the condition holds or the time runs out; tells which.</summary>
		public static bool RunUntil(Func<bool> done, float seconds, float dt = 1f / 60f)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (!done())
			{
				if (Time.realtimeSinceStartup >= end) return false;
				Step(dt);
			}
			return true;
		}

		/// <summary>Physics' part: each non-kinematic body moves by its velocity and turns by its angular velocity,
		/// which the torque added since the last step changes; no gravity or collisions.</summary>
		static void MoveBodies()
		{
			float dt = Time.fixedDeltaTime;
			foreach (var body in Objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (body.isKinematic) continue;
				body.angularVelocity += body.torque / body.mass * dt;
				body.torque = Vector3.zero;
				body.transform.position += body.velocity * dt;
				float turn = body.angularVelocity.magnitude;
				if (turn > 0) body.transform.rotation = Quaternion.AngleAxis(turn * Mathf.Rad2Deg * dt, body.angularVelocity / turn) * body.transform.rotation;
			}
		}

		static IEnumerable<MonoBehaviour> Live() =>
			Objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();

		static void RunStarts()
		{
			foreach (var mb in Live())
				if (mb.awoken && !mb.started && mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
		}

		static void Each(string message)
		{
			foreach (var mb in Live())
				if (mb.started && mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, message);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invokes.Add(new Pending { owner = mb, method = method, at = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(p => p.owner == (object)mb && (method == null || p.method == method));

		static void RunInvokes()
		{
			foreach (var p in invokes.ToList())
			{
				if (!invokes.Contains(p) || Time.time < p.at) continue;
				if (p.owner.destroyed) { invokes.Remove(p); continue; }
				if (p.repeat > 0) p.at += p.repeat; else invokes.Remove(p);
				if (p.owner.gameObject.activeInHierarchy) Messages.Call(p.owner, p.method);
			}
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var c in Routines.ToList())
				if (c.Ready(endOfFrame)) c.Advance();
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj is null || obj.destroyed) return;
			destroys.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (var d in destroys.ToList())
				if (d.at <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) Lifecycle.Deactivate(go);
					foreach (var t in go.transform.SelfAndDescendants(true).Reverse().ToList())
					{
						foreach (var c in t.gameObject.components.ToList()) Retire(c);
						t.gameObject.destroyed = true;
						Objects.Remove(t.gameObject);
					}
					go.transform.SetParent(null, false);
					break;
				case Transform _:
					break;
				case Component c:
					if (c is MonoBehaviour mb && mb.enabledFlag && mb.awoken && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
					Retire(c);
					c.gameObject.components.Remove(c);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void Retire(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				foreach (var r in mb.routines.ToList()) r.Stop();
				CancelInvoke(mb, null);
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static int LevelIndex(string name)
		{
			if (!levelNames.Contains(name)) levelNames.Add(name);
			return levelNames.IndexOf(name);
		}
		internal static string LevelName(int index)
		{
			while (levelNames.Count <= index) levelNames.Add("Level" + levelNames.Count);
			return levelNames[index];
		}

		internal static AsyncOperation RequestLevel(int index, string name)
		{
			var op = new AsyncOperation();
			pendingLevel = (index, name, op);
			LevelRequests.Add(name);
			Trace?.Invoke("load level " + index + " \"" + name + "\"");
			return op;
		}

		static void LoadPendingLevel()
		{
			var (index, name, op) = pendingLevel.Value;
			pendingLevel = null;
			foreach (var go in Objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
			Application.loadedLevelName = name;
			var survivors = Live().ToList();
			if (builders.TryGetValue(name, out var build)) build();
			foreach (var mb in survivors) if (!mb.destroyed) Messages.Call(mb, "OnLevelWasLoaded", index);
			op.progress = 1f;
			op.done = true;
		}

		internal static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
				.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && IsNamed(t, name));
		internal static bool IsNamed(Type t, string name) => t.Name == name || t.FullName == name;
	}
}
