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
		StopCoroutine("ExitSequence");
		exiting = false;
		entering = true;
		exited = false;
		tweenInProgress = true;
		yield return StartCoroutine(Slide(shownPosition));
		entering = false;
		entered = true;
		tweenInProgress = false;
	}

	IEnumerator ExitSequence ()
	{
		StopCoroutine("EnterSequence");
		entering = false;
		exiting = true;
		entered = false;
		tweenInProgress = true;
		yield return StartCoroutine(Slide(hiddenPosition));
		exiting = false;
		exited = true;
		tweenInProgress = false;
	}

	IEnumerator Slide (Vector3 to)
	{
		Vector3 from = transform.localPosition;
		for (float t = 0; t < tweenTime; t += Time.unscaledDeltaTime)
		{
			transform.localPosition = Vector3.Lerp(from, to, t / tweenTime);
			yield return null;
		}
		transform.localPosition = to;
	}
}
