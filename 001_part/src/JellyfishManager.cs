/*
 * Every 6 seconds, flips this object's particle emitter, its collider's trigger mode and the
 * collider itself, and clears existing particles, so the object alternates between two states.
 */
using System;
using UnityEngine;
[Serializable]
public class JellyfishManager : MonoBehaviour
{
	public float toggleTimer;
	public bool enabled;
	public bool isTrigger;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		toggleTimer += Time.deltaTime;
		if (toggleTimer >= 6f)
		{
			particleEmitter.enabled = !particleEmitter.enabled;
			collider.isTrigger = !collider.isTrigger;
			collider.enabled = !collider.enabled;
			particleEmitter.ClearParticles();
			toggleTimer = 0f;
		}
	}

	public virtual void ClearParticles()
	{
	}
}
