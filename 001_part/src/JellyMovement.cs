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
		// Rises along local up at speed times 0.6, which is 1.5 units per second by default. After
		// killTime (40 seconds) it is about 60 units up and removed.
		Vector3 move = new Vector3(0f, 1f, 0f);
		Vector3 vector = move * (Time.deltaTime * speed * 0.6f);
		transform.Translate(vector, Space.Self);
		timeTally += Time.deltaTime;
		if (!(timeTally < killTime))
		{
			Destroy(gameObject);
			timeTally = 0f;
		}
	}
}
