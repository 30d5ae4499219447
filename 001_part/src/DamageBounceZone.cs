/*
 * Bounces a player that touches this trigger away from it, then tells any ancestors of the hit; no
 * ancestor has to handle that message.
 */
using System;
using UnityEngine;
[Serializable]
public class DamageBounceZone : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			other.gameObject.SendMessage("BounceBack", gameObject.transform);
			gameObject.SendMessageUpwards("HitPlayer", gameObject.transform, SendMessageOptions.DontRequireReceiver);
		}
	}
}
