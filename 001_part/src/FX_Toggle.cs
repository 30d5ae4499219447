/*
 * Switches an assigned set of legacy emitters on and off, with an optional automatic switch-off
 * after time seconds. It can also destroy its own object that long after each enable.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class FX_Toggle : MonoBehaviour
{
	public ParticleEmitter[] particles;
	public bool singleShot;
	public float time;
	public bool emitting;
	public bool destroyOnFinish;
	public FX_Toggle()
	{
		time = 0.5f;
	}

	public virtual void OnEnable()
	{
		if (destroyOnFinish)
		{
			// Every enable starts a new countdown.
			StartCoroutine(DestroySequence());
		}
	}

	public virtual IEnumerator DestroySequence()
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}

	public virtual IEnumerator ToggleOn()
	{
		// After a single-shot stop, emitting stays true; only ToggleOff clears it.
		emitting = true;
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].emit = true;
		}
		if (singleShot)
		{
			yield return new WaitForSeconds(time);
			for (int x = 0; x < particles.Length; x++)
			{
				particles[x].emit = false;
			}
		}
	}

	public virtual void ToggleOff()
	{
		emitting = false;
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].emit = false;
		}
	}
}
