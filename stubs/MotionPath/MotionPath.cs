// Stand-in for the MotionPath spline script (a path through control points given in its own local space, so it
// moves with its track section): length, points and directions by the fraction of its length, and the fraction
// nearest a world position.
using System.Collections.Generic;
using UnityEngine;

public class MotionPath : MonoBehaviour
{
	public Vector3[] controlPoints = new Vector3[0];
	const int Samples = 100;
	Vector3[] lut;
	float[] cumulative;
	Vector3[] lutFor;

	/// <summary>Sampled local points of the path and the length up to each, made again when the points change.</summary>
	Vector3[] Lut()
	{
		if (lut != null && lutFor == controlPoints) return lut;
		lutFor = controlPoints;
		lut = new Vector3[Samples + 1];
		cumulative = new float[Samples + 1];
		for (int i = 0; i <= Samples; i++)
		{
			lut[i] = controlPoints.Length == 0 ? Vector3.zero : iTween.PointOnPath(controlPoints, i / (float)Samples);
			if (i > 0) cumulative[i] = cumulative[i - 1] + Vector3.Distance(lut[i - 1], lut[i]);
		}
		return lut;
	}

	public float length
	{
		get
		{
			var p = Lut();
			float sum = 0;
			for (int i = 1; i < p.Length; i++) sum += Vector3.Distance(transform.TransformPoint(p[i - 1]), transform.TransformPoint(p[i]));
			return sum;
		}
	}

	/// <summary>The world point at this fraction (0..1) of the path's length.</summary>
	public Vector3 PointOnNormalizedPath(float uv)
	{
		var p = Lut();
		float target = Mathf.Clamp01(uv) * cumulative[p.Length - 1];
		int k = 1;
		while (k < p.Length - 1 && cumulative[k] < target) k++;
		float span = cumulative[k] - cumulative[k - 1];
		float t = span > 0 ? (target - cumulative[k - 1]) / span : 0;
		return transform.TransformPoint(Vector3.Lerp(p[k - 1], p[k], t));
	}

	/// <summary>The path's forward direction at this fraction of its length.</summary>
	public Vector3 NormalOnNormalizedPath(float uv)
	{
		float a = Mathf.Clamp01(uv - 0.005f), b = Mathf.Clamp01(uv + 0.005f);
		return (PointOnNormalizedPath(b) - PointOnNormalizedPath(a)).normalized;
	}

	/// <summary>The fraction (0..1) of the path whose point is nearest the world position, over this many samples.</summary>
	public float EquivalentLocalForwardPercentageOnPath(Vector3 worldPos, int samples)
	{
		float best = 0, bestDist = float.MaxValue;
		for (int i = 0; i <= samples; i++)
		{
			float uv = i / (float)samples;
			float d = (PointOnNormalizedPath(uv) - worldPos).sqrMagnitude;
			if (d < bestDist) { bestDist = d; best = uv; }
		}
		return best;
	}
}
