// Stand-in for the iTween tweening library: each tween is an iTween component on its target that moves the
// value to its target over "time" (after "delay"), linearly, then sends "oncomplete" to "oncompletetarget"
// (or the tweened object). Numbers may be given as int or float.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float duration, delay, elapsed;
	bool begun;
	Func<Action<float>> begin;
	Action<float> apply;
	Hashtable args;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float Num(Hashtable h, string key, float fallback) => h.Contains(key) ? Convert.ToSingle(h[key]) : fallback;

	static void Launch(GameObject target, Hashtable args, Func<Action<float>> begin)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.duration = Num(args, "time", 1f);
		tween.delay = Num(args, "delay", 0f);
		tween.begin = begin;
	}

	static Renderer[] Renderers(GameObject target) => target.GetComponentsInChildren<Renderer>();

	public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, () =>
	{
		var renderers = Renderers(target);
		var from = Array.ConvertAll(renderers, r => r.material.color);
		var to = Array.ConvertAll(from, f =>
		{
			Color c = args.Contains("color") ? (Color)args["color"] : f;
			return new Color(Num(args, "r", c.r), Num(args, "g", c.g), Num(args, "b", c.b), Num(args, "alpha", Num(args, "a", c.a)));
		});
		return t =>
		{
			for (int i = 0; i < renderers.Length; i++) renderers[i].material.color = Color.Lerp(from[i], to[i], t);
		};
	});

	public static void FadeTo(GameObject target, Hashtable args) => ColorTo(target, args);

	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, () =>
	{
		Vector3 to = target.transform.localScale;
		Vector3 from = new Vector3(Num(args, "x", to.x), Num(args, "y", to.y), Num(args, "z", to.z));
		target.transform.localScale = from;
		return t => target.transform.localScale = Vector3.Lerp(from, to, t);
	});

	public static void ShakePosition(GameObject target, Vector3 amount, float time) =>
		ShakePosition(target, Hash("x", amount.x, "y", amount.y, "z", amount.z, "time", time));

	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, () =>
	{
		Vector3 home = target.transform.localPosition;
		Vector3 amount = new Vector3(Num(args, "x", 0), Num(args, "y", 0), Num(args, "z", 0));
		return t =>
		{
			float left = 1f - t;
			target.transform.localPosition = t >= 1f ? home : home + new Vector3(
				UnityEngine.Random.Range(-amount.x, amount.x) * left, UnityEngine.Random.Range(-amount.y, amount.y) * left, UnityEngine.Random.Range(-amount.z, amount.z) * left);
		};
	});

	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, () =>
	{
		// Only plain numbers are read for "from" and "to" in this stub, while iTween's ValueTo
		// also tweens Vector2, Vector3, Color and Rect values.
		float from = Num(args, "from", 0), to = Num(args, "to", 0);
		var receiver = args["onupdatetarget"] as GameObject ?? target;
		return t =>
		{
			if (args["onupdate"] is string method) receiver.SendMessage(method, Mathf.Lerp(from, to, t), SendMessageOptions.DontRequireReceiver);
		};
	});

	/// <summary>The point at a fraction of the way along a path through the given points (a Catmull-Rom spline).</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1) return path[0];
		var pts = new Vector3[path.Length + 2];
		Array.Copy(path, 0, pts, 1, path.Length);
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
		int sections = pts.Length - 3;
		int current = Math.Min((int)Math.Floor(percent * sections), sections - 1);
		if (current < 0) current = 0;
		float u = percent * sections - current;
		Vector3 a = pts[current], b = pts[current + 1], c = pts[current + 2], d = pts[current + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	void Update()
	{
		if (!begun)
		{
			if (delay > 0) { delay -= Time.deltaTime; return; }
			begun = true;
			apply = begin();
		}
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
		apply(t);
		if (t < 1f) return;
		Destroy(this);
		if (args["oncomplete"] is string method)
		{
			var receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			if (args.Contains("oncompleteparams")) receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
