// Builds scene objects in code as a scene file would hold them: fields are set while the object is inactive,
// and Awake runs when it is switched on.
using System;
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

	public static Camera MainCamera(Vector3 position)
	{
		var cam = Make("Main Camera", "MainCamera");
		cam.transform.position = position;
		var c = Add<Camera>(cam);
		cam.On();
		return c;
	}
}
