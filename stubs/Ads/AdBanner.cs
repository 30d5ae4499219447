// Stand-in for the ad banner (an ad service): the object that receives the game's "On"/"Off" messages, or is
// switched on, and only shows or hides the banner; no ad is fetched.
using UnityEngine;

public class AdBanner : MonoBehaviour
{
	public bool shown;
	void OnEnable() => shown = true;
	void On() => shown = true;
	void Off() => shown = false;
}
