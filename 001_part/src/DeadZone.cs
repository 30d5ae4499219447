using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class DeadZone : MonoBehaviour
{
	public DeadZone()
	{
	}

	/// <summary>
	/// Players and enemies both get Respawn, so each needs a receiver for it.
	/// </summary>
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

	public virtual void Main()
	{
	}
}
