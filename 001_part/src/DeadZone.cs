/*
 * Sends Respawn to any player or enemy that enters this trigger, so each of them needs a Respawn
 * receiver.
 */
using System;
using UnityEngine;
[Serializable]
public class DeadZone : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			other.gameObject.SendMessage("Respawn");
		}
		if (other.gameObject.tag == "Enemy")
		{
			other.gameObject.SendMessage("Respawn");
		}
	}
}
