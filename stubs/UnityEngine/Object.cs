// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// fake null, Instantiate cloning a hierarchy, deferred Destroy, activation, messages, coroutines and Invoke.
// Frames are stepped by Host (Host.cs); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value ?? ""; }

		public static implicit operator bool(Object o) => !IsNull(o);
		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

		public static void Destroy(Object obj) => Host.QueueDestroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Host.QueueDestroy(obj, t);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// A component or child object here marks the root of its hierarchy to be kept. Unity
			// keeps only root objects and, with a warning, ignores the call for an object that has
			// a parent.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) =>
			Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			var tr = new Transform();
			tr.attachedGameObject = this;
			components.Add(tr);
			if (register) Host.Objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			if (!value) { if (was) Lifecycle.Deactivate(this); activeSelfFlag = false; }
			else { activeSelfFlag = true; if (activeInHierarchy) Lifecycle.Activate(this); }
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Host.FindType(className));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}
		internal void Attach(Component c)
		{
			c.attachedGameObject = this;
			components.Add(c);
			if (activeInHierarchy) Lifecycle.Awaken(c);
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && Host.IsNamed(c.GetType(), type));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) =>
			transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null && !(c is Object o && !o)) return c; }
			return default;
		}

		public void SendMessage(string method) => Messages.Send(this, method, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => Messages.Send(this, method, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => Messages.Send(this, method, null, false, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => Messages.Send(this, method, value, true, options);
		public void SendMessageUpwards(string method) => Messages.Upwards(this, method, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string method, object value, SendMessageOptions options) => Messages.Upwards(this, method, value, true, options);
		public void BroadcastMessage(string method, object value) => Messages.Broadcast(this, method, value, true, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, SendMessageOptions options) => Messages.Broadcast(this, method, null, false, options);

		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public GUIText guiText => GetComponent<GUIText>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.Trim('/').Split('/');
				var root = Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				var t = root?.transform.Find(string.Join("/", parts.Skip(1)));
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		/// <summary>
		/// No tag list exists here, so any string can be set as a tag, and an undefined tag simply
		/// finds nothing. Unity throws for a tag not defined in the project, both when setting it
		/// and in FindWithTag.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject attachedGameObject;
		public GameObject gameObject => attachedGameObject;
		public Transform transform => attachedGameObject?.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => attachedGameObject != null ? attachedGameObject.name : base.name; set { if (attachedGameObject != null) attachedGameObject.name = value; else base.name = value; } }
		public bool CompareTag(string t) => gameObject.tag == t;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string method) => gameObject.SendMessage(method);
		public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions options) => gameObject.SendMessage(method, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);

		public Renderer renderer => gameObject.renderer;
		public Animation animation => gameObject.animation;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public GUIText guiText => gameObject.guiText;
		public ParticleEmitter particleEmitter => gameObject.particleEmitter;
		public ParticleSystem particleSystem => gameObject.particleSystem;
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.awoken)
					Messages.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Coroutine.Start(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);
		Coroutine StartCoroutine(string methodName, object value, bool hasValue)
		{
			var m = Messages.Find(GetType(), methodName, hasValue ? value : null, hasValue);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, Messages.Args(m, value));
			var c = Coroutine.Start(this, e);
			if (c != null) c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (var c in routines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in routines.Where(c => c.Top == routine).ToList()) c.Stop(); }
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines() { foreach (var c in routines.ToList()) c.Stop(); }

		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Host.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
	}

	/// <summary>Engine messages (Awake, OnEnable, OnDisable ...) and the order activation runs them in.</summary>
	static class Lifecycle
	{
		public static void Awaken(Component c)
		{
			if (c is not MonoBehaviour mb || mb.awoken) return;
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		public static void Activate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabledFlag) Messages.Call(mb, "OnEnable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) Activate(child.gameObject);
		}

		public static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) Deactivate(child.gameObject);
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
				{
					foreach (var r in mb.routines.ToList()) r.Stop();
					Host.CancelInvoke(mb, null);
					if (mb.enabledFlag) Messages.Call(mb, "OnDisable");
				}
			}
		}
	}

	/// <summary>SendMessage and its family: instance methods by name, with 0 or 1 parameter, public or not.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new();

		static MethodInfo[] Candidates(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out var found)) return found;
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
							&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				return cache[(type, name)] = list.ToArray();
			}
		}

		internal static MethodInfo Find(Type type, string name, object value, bool hasValue)
		{
			var all = Candidates(type, name);
			if (hasValue)
			{
				var one = all.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, value));
				if (one != null) return one;
			}
			return all.FirstOrDefault(m => m.GetParameters().Length == 0)
				?? all.FirstOrDefault(m => m.GetParameters().Length == 1 && (!hasValue || Fits(m.GetParameters()[0].ParameterType, value)));
		}

		static bool Fits(Type p, object v)
		{
			if (v == null) return !p.IsValueType;
			if (p.IsInstanceOfType(v)) return true;
			return IsNumber(v.GetType()) && IsNumber(p);
		}
		static bool IsNumber(Type t) => t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long) || t == typeof(short) || t == typeof(byte);

		internal static object[] Args(MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			if (ps.Length == 0) return Array.Empty<object>();
			var p = ps[0].ParameterType;
			if (value != null && !p.IsInstanceOfType(value) && IsNumber(p)) value = Convert.ChangeType(value, p);
			if (value == null && p.IsValueType) value = Activator.CreateInstance(p);
			return new[] { value };
		}

		/// <summary>Calls one engine message on one behaviour; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name) => Invoke(mb, name, null, false);
		internal static bool Call(MonoBehaviour mb, string name, object value) => Invoke(mb, name, value, true);

		static bool Invoke(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			var m = Find(mb.GetType(), name, value, hasValue);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(mb, Args(m, value)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			// Every message whose method returns an IEnumerator runs as a coroutine here, Awake
			// included, whereas Unity does not run Awake as a coroutine and reports a script
			// error.
			if (result is IEnumerator routine) Coroutine.Start(mb, routine);
			return true;
		}

		internal static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			bool any = false;
			if (go == null || go.destroyed || !go.activeInHierarchy) return false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && Invoke(mb, name, value, hasValue)) any = true;
			return any;
		}

		static void Report(GameObject go, string name, bool any, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + go?.name + ")");
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options) =>
			Report(go, name, Deliver(go, name, value, hasValue), options);

		internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = go.transform; t != null; t = t.parent) any |= Deliver(t.gameObject, name, value, hasValue);
			Report(go, name, any, options);
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			foreach (var t in go.transform.SelfAndDescendants(false).ToList()) any |= Deliver(t.gameObject, name, value, hasValue);
			Report(go, name, any, options);
		}
	}

	/// <summary>Instantiate: clones a hierarchy with its components' serialized fields and remaps inner references.</summary>
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, null, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map, sc.GetType().Assembly == typeof(Object).Assembly);
			Host.Objects.Add(clone);
			foreach (Transform t in clone.transform.SelfAndDescendants(true).Skip(1)) Host.Objects.Add(t.gameObject);
			if (clone.activeInHierarchy) Lifecycle.Activate(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
			map[src] = go;
			var st = src.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			map[st] = go.transform;
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.attachedGameObject = go;
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map, bool engineType)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map != null && map.TryGetValue(o, out var n) ? n : o;
				case Array a:
					var copy = (Array)a.Clone();
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
					return copy;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(Remap(e, map));
					return nl;
				// Any other object, such as a Dictionary or an instance of a user class, is copied
				// by reference, so the clone and the original share it. Unity serializes such
				// fields instead: it copies serializable classes deeply and leaves types it cannot
				// serialize, such as Dictionary, at the clone's own initial value.
				default: return v;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The type argument is discarded, so AddComponent here never adds the required components,
	/// whereas Unity adds any that are missing when the component is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
