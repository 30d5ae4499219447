/*
 * Turns this object's legacy particle emitter on while a JellyPlatform-tagged collider is inside
 * the trigger, and off when it leaves.
 */
using System;
using UnityEngine;
[Serializable]
public class JellyVator_Trigger_Script : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "JellyPlatform")
		{
			particleEmitter.emit = true;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "JellyPlatform")
		{
			particleEmitter.emit = false;
		}
	}
}
