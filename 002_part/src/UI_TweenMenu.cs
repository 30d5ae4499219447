using UnityEngine;
using System.Collections;

/// <summary>
/// A panel that slides between its hidden and shown local positions over tweenTime. Enter and Exit
/// may be called every frame: each starts its sequence only when the panel is not already there or
/// on its way. A panel starts exited unless startEntered.
/// </summary>
public class UI_TweenMenu : MonoBehaviour
{
	public Vector3 shownPosition;
	public Vector3 hiddenPosition = new Vector3(0, -2000, 0);
	public float tweenTime = 0.5f;
	public bool startEntered;
	public bool entered;
	public bool exited = true;
	public bool tweenInProgress;
	bool entering;
	bool exiting;

	void Awake ()
	{
		entered = startEntered;
		exited = !startEntered;
		transform.localPosition = startEntered ? shownPosition : hiddenPosition;
	}

	public void Enter ()
	{
		if (entered || entering)
		{
			return;
		}
		StartCoroutine("EnterSequence");
	}

	public void Exit ()
	{
		if (exited || exiting)
		{
			return;
		}
		StartCoroutine("ExitSequence");
	}

	IEnumerator EnterSequence ()
	{
		return Sequence(true);
	}

	IEnumerator ExitSequence ()
	{
		return Sequence(false);
	}

	// Slides to the shown (enter) or hidden position; starting one direction stops the other.
	IEnumerator Sequence (bool enter)
	{
		StopCoroutine(enter ? "ExitSequence" : "EnterSequence");
		entering = enter;
		exiting = !enter;
		entered = false;
		exited = false;
		tweenInProgress = true;
		Vector3 from = transform.localPosition;
		Vector3 to = enter ? shownPosition : hiddenPosition;
		for (float t = 0; t < tweenTime; t += Time.unscaledDeltaTime)
		{
			transform.localPosition = Vector3.Lerp(from, to, t / tweenTime);
			yield return null;
		}
		transform.localPosition = to;
		entering = false;
		exiting = false;
		entered = enter;
		exited = !enter;
		tweenInProgress = false;
	}
}
