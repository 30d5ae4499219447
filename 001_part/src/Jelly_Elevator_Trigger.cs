/*
 * Starts the jelly elevator when a player projectile enters, or the player if playerActivated is
 * set. It enables the particle emitter, waits 1.5 seconds and plays the rise animation.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Jelly_Elevator_Trigger : MonoBehaviour
{
	public GameObject Jelly_Elevator;
	public GameObject Jelly_Particle;
	public bool jellyvator_Active;
	public bool bubble_Effect;
	public bool playerActivated;
	public bool projectileActivated;
	public Jelly_Elevator_Trigger()
	{
		projectileActivated = true;
	}

	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		if (projectileActivated && other.gameObject.CompareTag("PlayerProjectile"))
		{
			// Disabling the collider blocks new triggers during the wait; it is turned back on
			// afterwards, so the elevator can be started again.
			collider.enabled = false;
			bubble_Effect = true;
			Jelly_Particle.particleEmitter.enabled = true;
			yield return new WaitForSeconds(1.5f);
			jellyvator_Active = true;
			Jelly_Elevator.animation.Play("Anim_jellyrise02");
			collider.enabled = true;
		}
		if (playerActivated && other.gameObject.CompareTag("Player"))
		{
			collider.enabled = false;
			bubble_Effect = true;
			Jelly_Particle.particleEmitter.enabled = true;
			yield return new WaitForSeconds(1.5f);
			jellyvator_Active = true;
			Jelly_Elevator.animation.Play("Anim_jellyrise02");
			collider.enabled = true;
		}
	}
}
