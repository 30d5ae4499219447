/*
 * Shows the saved "FlagName" sprite, and switches to the Flag atlas only when the saved atlas name
 * matches.
 */
using UnityEngine;

public class UI_FlagSwitch : MonoBehaviour
{
	public UIAtlas Flag;
	// Use this for initialization
	void Start ()
	{
		UpdateFlag();
	}

	public void UpdateFlag()
	{
		UISprite sprite = this.gameObject.GetComponent<UISprite>();
		if(PlayerPrefs.GetString("FlagAtlas") == "AI_Game_MapScreen") 
			sprite.atlas = Flag;

		sprite.spriteName = PlayerPrefs.GetString("FlagName");
			
	}
}
