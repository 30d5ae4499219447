/*
 * Holds one costume slot's widgets and purchase state. Unlocking spends gems from ItemManager,
 * then saves both the unlock flag (1 under PrefName) and the new gem total to PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class Costume
{
	public UIButton Button;
	public UITexture AnimatedTexture;
	public UILabel Label;
	public UISprite Backdrop;

	public int CostToBuy;
	public bool Unlocked;
	public bool Selected;
	public string PrefName;


	/// <summary>
	/// The class is not a MonoBehaviour, so Unity does not call this itself. GetInt gives 0 for a
	/// missing key, which leaves the costume locked.
	/// </summary>
	public void Start()
	{
		Unlocked = 1==PlayerPrefs.GetInt(PrefName);


	}

	public void SetUpFrame()
	{
		if(!Unlocked && Label)
			Label.text = CostToBuy.ToString();

		if(Selected)
		{
			AnimatedTexture.color = Color.white;
			Backdrop.color = Color.white;
		}else
		{
			AnimatedTexture.color=Color.grey;
			Backdrop.color = Color.grey;
		}

	}

	public bool UnlockMe()
	{
		if(Unlocked)
			return false;
		else 
		{
			if(ItemManager.Instance.GemCount >= CostToBuy)
			{
				Unlocked = true;
				PlayerPrefs.SetInt(PrefName,1);
				ItemManager.Instance.GemCount -= CostToBuy;
				PlayerPrefs.SetFloat("Gems",ItemManager.Instance.GemCount);
				Label.text = " ";
				return true;
			}else
			{
				return false;
			}
		}
	}
	
}
