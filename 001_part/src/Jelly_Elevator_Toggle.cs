/*
 * A switch that fires when hit by a player projectile or touched by the player, depending on its
 * two flags. It swaps the untriggered emitter and smoke objects for their triggered versions,
 * reveals the gems and enables the jelly particle emitter, then after 1.5 seconds plays the
 * elevator's rise animation. Start sets up the untriggered look.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Jelly_Elevator_Toggle : MonoBehaviour
{
	public GameObject Jelly_Elevator;
	public GameObject Jelly_Particle;
	public bool jellyvator_Active;
	public bool bubble_Effect;
	public bool playerActivated;
	public bool projectileActivated;
	public GameObject emitterSwitch_untriggered;
	public GameObject emitterSwitch_triggered;
	public GameObject emitterSmoker_untriggered;
	public GameObject emitterSmoker_triggered;
	public GameObject gems_triggered;
	public Jelly_Elevator_Toggle()
	{
		projectileActivated = true;
	}

	public virtual void Start()
	{
		emitterSwitch_untriggered.active = true;
		emitterSwitch_triggered.active = false;
		emitterSmoker_untriggered.active = true;
		emitterSmoker_triggered.active = false;
		gems_triggered.SetActive(false);
	}

	/// <summary>
	/// Returning IEnumerator makes Unity run this trigger handler as a coroutine, so the wait does
	/// not block the frame.
	/// </summary>
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		if (projectileActivated && other.gameObject.CompareTag("PlayerProjectile"))
		{
			emitterSwitch_untriggered.active = false;
			emitterSwitch_triggered.active = true;
			emitterSmoker_untriggered.active = false;
			emitterSmoker_triggered.active = true;
			gems_triggered.SetActive(true);
			// With the collider off during the wait, repeat contacts cannot start overlapping
			// sequences; turning it back on afterwards lets the switch fire again.
			collider.enabled = false;
			bubble_Effect = true;
			Jelly_Particle.particleEmitter.enabled = true;
			yield return new WaitForSeconds(1.5f);
			jellyvator_Active = true;
			Jelly_Elevator.animation.Play("Anim_jellyrise02");
			collider.enabled = true;
		}
		// A collider has a single tag, so at most one of the two blocks runs for any contact.
		if (playerActivated && other.gameObject.CompareTag("Player"))
		{
			emitterSwitch_untriggered.active = false;
			emitterSwitch_triggered.active = true;
			emitterSmoker_untriggered.active = false;
			emitterSmoker_triggered.active = true;
			gems_triggered.SetActive(true);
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
