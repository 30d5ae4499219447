/*
 * Keeps Cube-tagged objects alive only inside this trigger: leaving it asks the cube to destroy
 * itself, and entering again cancels a pending destruction.
 */
using System;
using UnityEngine;
[Serializable]
public class CubeZone : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("Cube"))
		{
			other.gameObject.SendMessage("DestroyCube");
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Cube"))
		{
			other.gameObject.SendMessage("UnDestroyCube");
		}
	}
}
