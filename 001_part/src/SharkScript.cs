/*
 * After delay seconds, plays the shark-and-sardine animation and shows the sardine. Sardine shows
 * the shark. SardineOff hides the sardine at once and the shark five seconds later, then restarts
 * the cycle with a 25 second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SharkScript : MonoBehaviour
{
	public bool bite;
	public GameObject shark;
	public GameObject sardine1;
	public float delay;
	public SharkScript()
	{
		delay = 8f;
	}

	public virtual void Start()
	{
		// Setting it here overrides any inspector value, so the first run always waits 8 seconds.
		delay = 8f;
		StartCoroutine(StartSequence());
	}

	public virtual IEnumerator StartSequence()
	{
		yield return new WaitForSeconds(delay);
		gameObject.animation.Play("SharkSardine");
		sardine1.SetActiveRecursively(true);
	}

	public virtual void Sardine()
	{
		shark.SetActiveRecursively(true);
	}

	public virtual IEnumerator SardineOff()
	{
		sardine1.SetActiveRecursively(false);
		yield return new WaitForSeconds(5f);
		shark.SetActiveRecursively(false);
		delay = 25f;
		StartCoroutine(StartSequence());
	}

	public virtual IEnumerator SharkBackground()
	{
		yield return new WaitForSeconds(35f);
		shark.animation.Play("Anim_swim01");
		gameObject.animation.Play("Shark_02");
	}
}
