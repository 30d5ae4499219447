using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the active hero's animations for the controller (either variant) on the same object. The
/// controller clears canSwitch on an air jump; landing sets it again, so heroes can be swapped once
/// back on the ground.
/// charNum is the active hero, and heroAnimations holds one Animation per hero index.
/// </summary>
[Serializable]
public class AnimationCrossfade : MonoBehaviour
{
	public bool canSwitch = true;
	public int charNum;
	public Animation[] heroAnimations;
	public AnimationClip idle;
	public AnimationClip run;
	public AnimationClip jump;
	public AnimationClip doubleJump;
	public AnimationClip land;
	public float runThreshold = 0.1f;
	private TikiGodControllerTest2 controller;
	private TikiGodControllerTest2Broken brokenController;
	private bool airborne;
	private float landingEnd;

	public virtual void Awake()
	{
		controller = GetComponent<TikiGodControllerTest2>();
		brokenController = GetComponent<TikiGodControllerTest2Broken>();
	}

	// While on the ground, once the landing clip has played out, the hero runs or idles by the
	// controller's speed.
	public virtual void Update()
	{
		if (airborne || Time.time < landingEnd || controller == null && brokenController == null) return;
		float speed = controller != null ? controller.GetSpeed() : brokenController.GetSpeed();
		CrossFade(speed > runThreshold ? run : idle);
	}

	public virtual void Jump()
	{
		airborne = true;
		Play(jump);
	}

	public virtual void DidJump()
	{
		airborne = true;
	}

	public virtual void DoubleJump()
	{
		airborne = true;
		Play(doubleJump);
	}

	public virtual void DidLand()
	{
		airborne = false;
		canSwitch = true;
		if (land) landingEnd = Time.time + land.length;
		Play(land);
	}

	// The speed attack has ended; the hero goes back to running or idling.
	public virtual void DashEnd()
	{
		airborne = false;
		CrossFade(idle);
	}

	private Animation Active()
	{
		if (heroAnimations == null || charNum < 0 || charNum >= heroAnimations.Length) return null;
		return heroAnimations[charNum];
	}

	private void Play(AnimationClip clip)
	{
		Animation anim = Active();
		if (anim && clip) anim.Play(clip.name);
	}

	private void CrossFade(AnimationClip clip)
	{
		Animation anim = Active();
		if (anim && clip && !anim.IsPlaying(clip.name)) anim.CrossFade(clip.name);
	}
}
