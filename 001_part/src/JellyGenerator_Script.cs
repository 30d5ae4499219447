/*
 * Spawns a copy of the spawn zone at this position every shotTimer seconds, which is 12 by
 * default.
 */
using System;
using UnityEngine;
[Serializable]
public class JellyGenerator_Script : MonoBehaviour
{
	public TikiGodControllerTest2 player;
	public DamageBounceZone spawn;
	public float timeTally;
	public int shotTimer;
	public JellyGenerator_Script()
	{
		shotTimer = 12;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		timeTally += Time.deltaTime;
		if (timeTally >= shotTimer)
		{
			Instantiate(spawn, transform.position, transform.rotation);
			// Resetting to zero throws away any overshoot, so each interval runs slightly longer
			// than shotTimer.
			timeTally = 0f;
		}
	}
}
