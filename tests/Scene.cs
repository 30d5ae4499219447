// Builds scene objects in code as a scene file would hold them: fields are set while the object is inactive,
// and Awake runs when it is switched on.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
	public static GameObject Make(string name, string tag = "Untagged", Transform parent = null)
	{
		var go = new GameObject(name) { tag = tag };
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	public static GameObject On(this GameObject go) { go.SetActive(true); return go; }

	/// <summary>An object with one behaviour (and a collider), its fields set before it wakes.</summary>
	public static T Live<T>(string name, string tag = "Untagged", Action<T> set = null, Transform parent = null) where T : Component
	{
		var go = Make(name, tag, parent);
		Add<BoxCollider>(go);
		var c = Add(go, set);
		go.On();
		return c;
	}

	/// <summary>A screen or manager: one behaviour with its inspector fields wired, then switched on.</summary>
	public static T Screen<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
	{
		var go = Make(name, parent: parent);
		var c = Add(go, set);
		Wire(c);
		go.On();
		return c;
	}

	/// <summary>A plain object with a collider, such as the player a trigger checks for.</summary>
	public static GameObject Body(string name, string tag = "Untagged", Transform parent = null)
	{
		var go = Make(name, tag, parent);
		Add<BoxCollider>(go);
		return go.On();
	}

	public static void Press(string button)
	{
		Host.SetButton(button, true);
		Host.Step();
		Host.SetButton(button, false);
	}

	static bool Widget(Type t) =>
		!t.IsAbstract && (t.Assembly == typeof(GameObject).Assembly || t == typeof(UI_TweenMenu) || t == typeof(UI_Selection) || t == typeof(FXManager) || t.Namespace == null && t.Assembly == typeof(UILabel).Assembly);

	/// <summary>
	/// What the inspector wires: every empty public field of an engine, NGUI, panel or effect type gets its own
	/// object under the component (a selection with its highlight); assets get a blank one named after the field; strings, arrays, lists and
	/// serializable classes are never null, as the engine serializes them.
	/// </summary>
	public static T Wire<T>(T c) where T : Component
	{
		Wire(c, c.transform);
		return c;
	}

	static void Wire(object target, Transform parent)
	{
		foreach (var f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var t = f.FieldType;
			var v = f.GetValue(target);
			if (v != null && !(v is UnityEngine.Object o && !o)) continue;
			if (t == typeof(string)) f.SetValue(target, "");
			else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(target, Activator.CreateInstance(t));
			else if (t == typeof(GameObject)) f.SetValue(target, Make(f.Name, parent: parent).On());
			else if (t == typeof(Transform)) f.SetValue(target, Make(f.Name, parent: parent).On().transform);
			else if (typeof(Component).IsAssignableFrom(t) && Widget(t))
			{
				var go = Make(f.Name, parent: parent);
				var widget = go.AddComponent(t);
				if (t == typeof(UI_Selection)) Wire(widget, go.transform);
				f.SetValue(target, widget);
				go.On();
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
			{
				var asset = (UnityEngine.Object)Activator.CreateInstance(t);
				asset.name = f.Name;
				f.SetValue(target, asset);
			}
			else if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var nested = Activator.CreateInstance(t);
				Wire(nested, Make(f.Name, parent: parent).On().transform);
				f.SetValue(target, nested);
			}
		}
	}

	/// <summary>Steps frames in real time too, so HTTP requests in flight can finish.</summary>
	public static bool Await(Func<bool> done, float seconds = 10f)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Host.Step(0.02f);
			System.Threading.Thread.Sleep(2);
		}
		return true;
	}

	public static void NoErrors() => Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors.Distinct()));

	public static int Count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

	public static Camera MainCamera(Vector3 position)
	{
		var cam = Make("Main Camera", "MainCamera");
		cam.transform.position = position;
		var c = Add<Camera>(cam);
		cam.On();
		return c;
	}
}
