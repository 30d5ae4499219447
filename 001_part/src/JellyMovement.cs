/*
 * Moves its object upward along its own axis at 60% of speed, which is 1.5 units per second by
 * default, and destroys the object after killTime seconds.
 */
using System;
using UnityEngine;
[Serializable]
public class JellyMovement : MonoBehaviour
{
	public float speed;
	public float timeTally;
	public int killTime;
	public JellyMovement()
	{
		speed = 2.5f;
		killTime = 40;
	}

	public virtual void Update()
	{
		transform.Translate(Vector3.up * (Time.deltaTime * speed * 0.6f), Space.Self);
		timeTally += Time.deltaTime;
		if (timeTally >= killTime)
		{
			Destroy(gameObject);
			timeTally = 0f;
		}
	}
}
