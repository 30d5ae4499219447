/*
 * Makes a cube ride along with a grabbing transform and puts off its destruction while held:
 * DestroyCube only sets a flag while the cube follows something, and Update destroys it once that
 * follow target is gone.
 */
using System;
using UnityEngine;
[Serializable]
public class CubeBrain : MonoBehaviour
{
	public GameObject blockExplosion;
	public Transform follow;
	public float yDif;
	public bool destroy;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (follow)
		{
			transform.position = follow.position;
		}
		else if (destroy)
		{
			DestroyCube();
		}
	}

	public virtual void DestroyCube()
	{
		if (!follow)
		{
			Instantiate(blockExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		else
		{
			// Destruction waits until the cube is released, and UnDestroyCube can clear this flag
			// first.
			destroy = true;
		}
	}

	public virtual void UnDestroyCube()
	{
		destroy = false;
	}

	public virtual void Grabbed(Transform obj)
	{
		// UnGrab lowers the cube by this offset; a grabber at y 3 and a cube at y 1 give yDif 2.
		yDif = obj.position.y - transform.position.y;
		follow = obj;
	}

	public virtual void UnGrab()
	{
		follow = null;
		Vector3 v = transform.position;
		v.y -= yDif;
		transform.position = v;
	}
}
