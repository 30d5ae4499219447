/*
 * Trigger volume that turns on fog with its colour and density, and swaps the skybox, when any
 * collider enters; leaving turns fog off but keeps the other settings.
 */
using System;
using UnityEngine;

[Serializable]
public class Underwater : MonoBehaviour
{
	public bool fog;
	public Color fogColor = new Color(0f, 0.4f, 0.7f, 0.6f);
	public float fogDensity = 0.04f;
	public Material skybox;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		fog = true;
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.skybox = skybox;
	}
	
	public virtual void OnTriggerExit()
	{
		fog = false;
		RenderSettings.fog = fog;
	}
}
