/*
 * Collectible that, on touching the player, marks itself grabbed, spawns grabSFX at its own spot
 * and destroys its object.
 */
using System;
using UnityEngine;
[Serializable]
public class Gems : MonoBehaviour
{
	public int gemSize;
	public int gemColor;
	public bool grabbed;
	public GameObject grabSFX;

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			grabbed = true;
			Instantiate(grabSFX, transform.position, transform.rotation);
			Destroy();
		}
	}

	/// <summary>
	/// This parameterless method is separate from the inherited Destroy(Object) it calls.
	/// </summary>
	public virtual void Destroy()
	{
		Destroy(gameObject);
	}
}
