/*
 * Projectile that flies straight along its forward axis at 40 units per second until its lifetime
 * runs out, and bounces back and vanishes on the first player it touches.
 */
using System;
using UnityEngine;
[Serializable]
public class DamageProjectile : MonoBehaviour
{
	public float lifetime;
	public Vector3 moveLoc;
	public bool isThrower;
	public DamageProjectile()
	{
		lifetime = 3f;
		isThrower = true;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			other.gameObject.SendMessage("BounceBack", gameObject.transform);
			Destroy(gameObject);
		}
	}

	public virtual void Update()
	{
		// With the default 3 s lifetime, the object is destroyed on the first frame after the
		// countdown reaches zero or below.
		if (lifetime > 0f)
		{
			lifetime -= Time.deltaTime;
		}
		else
		{
			Destroy(gameObject);
		}
		if (isThrower)
		{
			transform.Translate(Vector3.forward * Time.deltaTime * 40f);
		}
	}

	public virtual void Throw(Vector3 loc)
	{
		// Only the facing is set here, and Update moves the projectile along it.
		transform.LookAt(loc);
		moveLoc = loc;
	}
}
