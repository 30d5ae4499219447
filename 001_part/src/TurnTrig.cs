/*
 * Trigger that passes its turnAmount to any Player-tagged collider through a SharkTurn message.
 */
using System;
using UnityEngine;

[Serializable]
public class TurnTrig : MonoBehaviour
{
    public float turnAmount;
    
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag != "Player") return;
        other.gameObject.SendMessage("SharkTurn", turnAmount);
    }
}
