/*
 * Sets the target controller's upwardForce to 2 while a player is inside this trigger, and back to
 * 0 when the player leaves.
 */
using System;
using UnityEngine;
[Serializable]
public class JellyBounceScript : MonoBehaviour
{
	public TikiGodControllerTest2 target;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			target.upwardForce = 2;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			target.upwardForce = 0;
		}
	}
}
