using UnityEngine;
using System.Collections;

/// <summary>
/// Checks the connection before a share: StartCheck requests checkAddress, then calls the caller's
/// SuccessfulShare, or shows errorTween when the address cannot be reached.
/// </summary>
public class UI_WWWCheck : MonoBehaviour
{
	public static UI_WWWCheck Instance;
	public string checkAddress = "";
	public UI_TweenMenu errorTween;

	void Awake ()
	{
		Instance = this;
	}

	public void StartCheck (UI_IngameManager caller)
	{
		StartCoroutine(Check(caller));
	}

	IEnumerator Check (UI_IngameManager caller)
	{
		WWW www = new WWW(checkAddress);
		yield return www;
		if (www.error == null)
		{
			caller.SuccessfulShare();
		}
		else if (errorTween)
		{
			errorTween.Enter();
		}
	}
}
