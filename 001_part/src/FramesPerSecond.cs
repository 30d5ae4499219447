/*
 * Shows the average frame rate on the attached GUIText every updateInterval seconds, and disables
 * itself when there is no GUIText.
 */
using System;
using UnityEngine;
[Serializable]
public class FramesPerSecond : MonoBehaviour
{
	public float updateInterval;
	private float accum;
	private int frames;
	private float timeleft;
	public FramesPerSecond()
	{
		updateInterval = 0.5f;
	}

	public virtual void Start()
	{
		if (!guiText)
		{
			enabled = false;
		}
		else
		{
			timeleft = updateInterval;
		}
	}

	public virtual void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale: frames of 0.02 s at scale 1 add 50 each and
		// average to 50.00.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeleft <= 0f)
		{
			guiText.text = (accum / frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
