using System;
using UnityEngine;
[Serializable]
public class FXKiller : MonoBehaviour
{
	public FXKiller()
	{
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Removes the object once its ParticleSystem has no live particles. It requires a
	/// ParticleSystem on this object.
	/// </summary>
	public virtual void Update()
	{
		if (!particleSystem.IsAlive())
		{
			Destroy(((Component)this).gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
