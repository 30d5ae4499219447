/*
 * Destroys parentObj whenever this component is destroyed.
 */
using System;
using UnityEngine;
[Serializable]
public class FireParticles : MonoBehaviour
{
	public GameObject parentObj;

	public virtual void Start()
	{
	}

	public virtual void OnDestroy()
	{
		Destroy(parentObj);
	}
}
