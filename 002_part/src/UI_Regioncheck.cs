/*
 * On click, enters the region tween named by the saved "Region" preference; a missing or
 * unrecognised value matches no case, so nothing opens.
 */
using UnityEngine;

public class UI_Regioncheck : MonoBehaviour {
	public UI_TweenMenu africa;
	public UI_TweenMenu asia;
	public UI_TweenMenu europe;
	public UI_TweenMenu latinAmerica;
	public UI_TweenMenu northAmerica;
	public UI_TweenMenu factionless;
	
	void OnClick(){
		string region = PlayerPrefs.GetString("Region");
		switch(region)
		{
		case "Africa":
			africa.Enter();
			break;
		case "Asia":
			asia.Enter();
			break;
		case "Europe":
			europe.Enter();
			break;
		case "LatinAmerica":
			latinAmerica.Enter();
			break;
		case "NorthAmerica":
			northAmerica.Enter();
			break;
		case "Factionless":
			factionless.Enter();
			break;
		}
	}
}
