/*
 * From Start on, waits 1.8 seconds and then, every 0.2 seconds, shrinks its object's x and y scale
 * by 10 and turns it 4 degrees. It stops once the x scale reaches zero or below, so a scale of 100
 * takes ten steps.
 */
using System;
using UnityEngine;
[Serializable]
public class bd : MonoBehaviour
{
	public bool shrinking;
	public bd()
	{
		shrinking = true;
	}

	public virtual void Start()
	{
		Activate();
	}

	public virtual void Shrink()
	{
		if (shrinking)
		{
			transform.localScale = transform.localScale + new Vector3(-10f, -10f, 0f);
			transform.Rotate(0f, 0f, 4f);
			if (gameObject.transform.localScale.x <= 0f)
			{
				shrinking = false;
				CancelInvoke("Shrink");
			}
		}
	}

	public virtual void Activate()
	{
		shrinking = true;
		InvokeRepeating("Shrink", 1.8f, 0.2f);
	}

	public virtual void Update()
	{
	}
}
