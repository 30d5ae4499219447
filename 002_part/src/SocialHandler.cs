/*
 * Builds a share message from ScoreManager's score and Distance's count, both floored, and opens a
 * network's share page with it escaped for a URL. The Facebook path first captures a screenshot,
 * once per handler, since screenshotTaken stays set. Twitter opens straight away, and Instagram
 * opens its page with no message.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shares the end of a run: GrabScreenShot saves a screenshot, and each Share opens that network's
/// share page with the score.
/// </summary>
public class SocialHandler : MonoBehaviour
{
	public static SocialHandler instance;
	public string screenshotName = "RunScreenshot.png";
	public string facebookShareUrl = "https://www.facebook.com/sharer/sharer.php?quote=";
	public string twitterShareUrl = "https://twitter.com/intent/tweet?text=";
	public string instagramUrl = "instagram://camera";
	public bool screenshotTaken;

	void Awake ()
	{
		instance = this;
	}

	IEnumerator GrabScreenShot ()
	{
		// Waiting for the end of the frame lets the capture include that frame's finished
		// rendering.
		yield return new WaitForEndOfFrame();
		Application.CaptureScreenshot(screenshotName);
		screenshotTaken = true;
	}

	string Message ()
	{
		return "I scored " + Mathf.FloorToInt(ScoreManager.Instance.score) + " points and ran " + Mathf.FloorToInt(Distance.Instance.count) + " M!";
	}

	IEnumerator ShareToFacebook ()
	{
		if (!screenshotTaken)
		{
			yield return StartCoroutine(GrabScreenShot());
		}
		Application.OpenURL(facebookShareUrl + WWW.EscapeURL(Message()));
	}

	public void ShareToTwitter ()
	{
		Application.OpenURL(twitterShareUrl + WWW.EscapeURL(Message()));
	}

	public void ShareToInstagram ()
	{
		Application.OpenURL(instagramUrl);
	}
}
