using UnityEngine;
using System.Collections;

/// <summary>
/// An FXController that is started and stopped by plain calls: StartEmit runs the controller's
/// emit coroutine, and emitting tells whether it is on (a single shot turns it off at its end).
/// </summary>
public class FXManager : FXController
{
	public bool emitting;

	public new void StartEmit ()
	{
		if (particles == null)
		{
			Start();
		}
		emitting = true;
		// Start switched a trail off, and an inactive object runs no coroutine.
		if (trail)
		{
			gameObject.SetActive(true);
		}
		StartCoroutine(Emit());
	}

	IEnumerator Emit ()
	{
		yield return StartCoroutine(base.StartEmit());
		if (singleShot)
		{
			emitting = false;
		}
	}

	public override void StopEmit ()
	{
		emitting = false;
		base.StopEmit();
	}

	public void ClearEmit ()
	{
		foreach (ParticleEmitter p in GetComponentsInChildren<ParticleEmitter>())
		{
			p.ClearParticles();
		}
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
		{
			p.Clear();
		}
	}
}
