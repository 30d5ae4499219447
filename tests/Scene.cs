// Builds scene objects in code as a scene file would hold them: fields are set while the object is inactive,
// and Awake runs when it is switched on.
using System;
using System.Linq;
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
