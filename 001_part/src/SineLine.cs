/*
 * Each frame copies the world positions of the positions transforms into the attached
 * LineRenderer, one vertex per transform. Start sets the vertex count only once, so the array
 * keeps its length from then on.
 */
using System;
using UnityEngine;
[Serializable]
public class SineLine : MonoBehaviour
{
	public Color c1;
	public Color c2;
	public int lengthOfLineRenderer;
	public LineRenderer lineRenderer;
	public Transform[] positions;
	public SineLine()
	{
		c1 = Color.yellow;
		c2 = Color.red;
		lengthOfLineRenderer = 20;
	}

	public virtual void Start()
	{
		lineRenderer = (LineRenderer)GetComponent(typeof(LineRenderer));
		lineRenderer.SetVertexCount(positions.Length);
	}

	public virtual void Update()
	{
		if (lineRenderer)
		{
			for (int i = 0; i < positions.Length; i++)
			{
				lineRenderer.SetPosition(i, positions[i].position);
			}
		}
	}
}
