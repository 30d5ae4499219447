using System;
using UnityEngine;
[Serializable]
public class JellyfishManager : MonoBehaviour
{
	public float toggleTimer;
	public bool enabled;
	public bool isTrigger;
	public JellyfishManager()
	{
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Every 6 seconds it flips the emitter, the collider and its trigger flag. Clearing particles
	/// makes the change immediate.
	/// </summary>
	public virtual void Update()
	{
		toggleTimer += Time.deltaTime;
		if (!(toggleTimer < (float)6))
		{
			particleEmitter.enabled = !particleEmitter.enabled;
			((Collider)collider).isTrigger = !((Collider)collider).isTrigger;
			((Collider)collider).enabled = !((Collider)collider).enabled;
			// This call goes to the emitter's ClearParticles, not the empty method below.
			particleEmitter.ClearParticles();
			toggleTimer = 0f;
		}
	}

	public virtual void ClearParticles()
	{
	}

	public virtual void Main()
	{
	}
}
