/*
 * Drives a group of child particle effects, both legacy emitters and newer particle systems, which
 * Start gathers once. StartEmit is a coroutine that turns them on and, in single-shot mode, turns
 * them off again after emitLength seconds; StopEmit turns them off at once. In trail mode the
 * whole object is switched active or inactive instead of the emitters. ColorChange tints the
 * renderer materials according to a numeric code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class FXController : MonoBehaviour
{
	public ParticleEmitter[] particles;
	public ParticleRenderer[] particles2;
	public ParticleSystem[] particlesNew;
	public bool singleShot;
	public float emitLength;
	public bool trail;
	public Color red;
	public Color blue;
	public Color green;
	public Color white;
	public Color brown;
	public FXController()
	{
		singleShot = true;
		emitLength = 2f;
	}

	public virtual void Start()
	{
		particles = gameObject.GetComponentsInChildren<ParticleEmitter>();
		particles2 = gameObject.GetComponentsInChildren<ParticleRenderer>();
		particlesNew = gameObject.GetComponentsInChildren<ParticleSystem>();
		if (trail)
		{
			// Trail effects start hidden and only appear when StartEmit reactivates the object.
			gameObject.active = false;
		}
	}

	/// <summary>
	/// Must be run through StartCoroutine, because as an iterator it does nothing when called
	/// directly.
	/// </summary>
	public virtual IEnumerator StartEmit()
	{
		if (trail)
		{
			gameObject.active = true;
		}
		else
		{
			for (int i = 0; i < particles.Length; i++)
			{
				// The null checks skip components destroyed since Start collected them.
				if (particles[i])
				{
					particles[i].emit = true;
				}
			}
			for (int i = 0; i < particlesNew.Length; i++)
			{
				if (particlesNew[i])
				{
					particlesNew[i].Play();
				}
			}
			if (singleShot)
			{
				yield return new WaitForSeconds(emitLength);
				for (int x = 0; x < particles.Length; x++)
				{
					if (particles[x])
					{
						particles[x].emit = false;
					}
				}
				for (int x = 0; x < particlesNew.Length; x++)
				{
					if (particlesNew[x])
					{
						particlesNew[x].Stop();
					}
				}
			}
		}
	}

	public virtual void StopEmit()
	{
		if (trail)
		{
			gameObject.active = false;
		}
		else
		{
			for (int x = 0; x < particles.Length; x++)
			{
				if (particles[x])
				{
					particles[x].emit = false;
				}
			}
			for (int x = 0; x < particlesNew.Length; x++)
			{
				if (particlesNew[x])
				{
					particlesNew[x].Stop();
				}
			}
		}
	}

	/// <summary>
	/// Codes 1 to 5 select red, blue, green, white and brown, and any other value leaves the
	/// colours unchanged. Reading material gives each renderer its own material instance.
	/// </summary>
	public virtual void ColorChange(int color)
	{
		for (int i = 0; i < particles2.Length; i++)
		{
			if (color == 1)
			{
				particles2[i].material.SetColor("_TintColor", red);
			}
			else if (color == 2)
			{
				particles2[i].material.SetColor("_TintColor", blue);
			}
			else if (color == 3)
			{
				particles2[i].material.SetColor("_TintColor", green);
			}
			else if (color == 4)
			{
				particles2[i].material.SetColor("_TintColor", white);
			}
			else if (color == 5)
			{
				particles2[i].material.SetColor("_TintColor", brown);
			}
		}
		for (int i = 0; i < particlesNew.Length; i++)
		{
			if (color == 1)
			{
				particlesNew[i].renderer.material.SetColor("_TintColor", red);
			}
			else if (color == 2)
			{
				particlesNew[i].renderer.material.SetColor("_TintColor", blue);
			}
			else if (color == 3)
			{
				particlesNew[i].renderer.material.SetColor("_TintColor", green);
			}
			else if (color == 4)
			{
				particlesNew[i].renderer.material.SetColor("_TintColor", white);
			}
			else if (color == 5)
			{
				particlesNew[i].renderer.material.SetColor("_TintColor", brown);
			}
		}
	}
}
