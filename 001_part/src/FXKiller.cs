/*
 * Removes its object once its particle system has no live particles left.
 */
using System;
using UnityEngine;
[Serializable]
public class FXKiller : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (!particleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
