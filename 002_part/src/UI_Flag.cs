/*
 * Lets the player pick a country from the map flags. Start paints this flag white if it matches
 * the saved "Country" and grey otherwise. OnClick saves the country and flag sprite, greys the
 * sibling flags and asks UI_MapParent to refresh.
 */
using UnityEngine;

public class UI_Flag : MonoBehaviour {

	public string Country;
	public UISprite Flag;
	public UI_MapParent Parent;

	public string FXname="SFX_FE_forward03";
	void Start () 
	{	
		if(Parent == null)
			Parent = UI_MapParent.Instance;
		
		if(PlayerPrefs.HasKey("Country")&& Flag!=null)
		{
			if(PlayerPrefs.GetString("Country")==Country)
				Flag.color = Color.white;
			else
				Flag.color= Color.gray;
		}
	}
	
	void OnClick () 
	{	
		PlayerPrefs.SetString("Country",Country);

		Transform parent = transform.parent;
		// GetComponentInChildren checks the parent itself before its children, so the sprite saved
		// is the first UISprite found there.
		PlayerPrefs.SetString("FlagName", parent.GetComponentInChildren<UISprite>().spriteName);
		PlayerPrefs.SetString("FlagAtlas", parent.GetComponentInChildren<UISprite>().atlas.name);


		AudioManager.SharedInstance.SoundName(FXname,0.4f,false,128);
		foreach(UI_Flag otherFlag in Parent.GetComponentsInChildren<UI_Flag>())
		{
			if (otherFlag != this)
				otherFlag.Flag.color = Color.gray;
		}
		
		Flag.color = Color.white;
		
		
		if(UI_MapParent.Instance)
			UI_MapParent.Instance.UpdateFlag();

		if(UI_MapParent.Instance)
			UI_MapParent.Instance.GetRegion();
		
	}
}
