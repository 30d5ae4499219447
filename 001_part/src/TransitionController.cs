/*
 * Attaching it adds no behaviour, because its only method, Update, is empty.
 */
using System;
using UnityEngine;
[Serializable]
public class TransitionController : MonoBehaviour
{
	public virtual void Update()
	{
	}
}
