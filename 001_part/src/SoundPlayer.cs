/*
 * Sends the given name as a message to this object and its ancestors.
 */
using System;
using UnityEngine;
[Serializable]
public class SoundPlayer : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void SoundOn(string name)
	{
		gameObject.SendMessageUpwards(name);
	}
}
