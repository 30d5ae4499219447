/*
 * Singleton that ties six region tweens to the saved "Region" preference and fills a three-row
 * score table from UI_ScoreSumit's topScores. Start requests top scores, and UpdateFlag requests
 * them again and then refreshes whichever of the two flag switches is assigned. UpdateScoreTabel
 * and CountryTranslation turn score entries into labels and flag sprite names; UI_RewardsScreen
 * also calls CountryTranslation.
 */
using UnityEngine;

public class UI_MapParent : MonoBehaviour {
	public static UI_MapParent Instance;
	public UI_TweenMenu africa;
	public UI_TweenMenu asia;
	public UI_TweenMenu europe;
	public UI_TweenMenu latinAmerica;
	public UI_TweenMenu northAmerica;
	public UI_TweenMenu factionless;
	public UI_FlagSwitch FE;
	public UI_FlagSwitch InGame;
	
	public UILabel TotalScore1;
	public UILabel TotalScore2;
	public UILabel TotalScore3;
	
	public UILabel NumPlayers1;
	public UILabel NumPlayers2;
	public UILabel NumPlayers3;
	
	public UISprite TopFlag1;
	public UISprite TopFlag2;
	public UISprite TopFlag3;
	
	void Awake(){
		Instance = this;

	}

	void Start () {
		UI_ScoreSumit.Instance.GetTopScores();
	}
	
	/// <summary>
	/// Regions are checked in this fixed order and the first entered one is saved; if none is
	/// entered, the preference keeps its old value.
	/// </summary>
	public void GetRegion()
	{
		
		if (africa.entered)
		{
			PlayerPrefs.SetString("Region", "Africa");
			return;
		}
		if (asia.entered)
		{
			PlayerPrefs.SetString("Region", "Asia");
			return;
		}
		if (europe.entered)
		{
			PlayerPrefs.SetString("Region", "Europe");
			return;
		}
		if (latinAmerica.entered)
		{
			PlayerPrefs.SetString("Region", "LatinAmerica");
			return;
		}
		if (northAmerica.entered)
		{
			PlayerPrefs.SetString("Region", "NorthAmerica");
			return;
		}
		if (factionless.entered)
		{
			PlayerPrefs.SetString("Region", "Factionless");
			return;
		}
		
	}
	
	public void GetProfile()
	{
		UI_ScoreSumit.Instance.GetProfile();
	}


	
	public void UpdateFlag(){
		UI_ScoreSumit.Instance.GetTopScores();

		if (FE)
		{
			FE.UpdateFlag();
		}
		
		if (InGame)
		{
			InGame.UpdateFlag();
		}
	}
	
	/// <summary>
	/// Needs at least three entries in topScores.Score; with fewer, indexing the missing rows
	/// throws IndexOutOfRangeException.
	/// </summary>
	public void UpdateScoreTabel()
	{
		TotalScore1.text = UI_ScoreSumit.Instance.topScores.Score[0].averageScore.ToString();
		TotalScore2.text = UI_ScoreSumit.Instance.topScores.Score[1].averageScore.ToString();
		TotalScore3.text = UI_ScoreSumit.Instance.topScores.Score[2].averageScore.ToString();

		NumPlayers1.text = UI_ScoreSumit.Instance.topScores.Score[0].playerCount.ToString();
		NumPlayers2.text = UI_ScoreSumit.Instance.topScores.Score[1].playerCount.ToString();
		NumPlayers3.text = UI_ScoreSumit.Instance.topScores.Score[2].playerCount.ToString();
		
		TopFlag1.spriteName = CountryTranslation(UI_ScoreSumit.Instance.topScores.Score[0]._id); 
		TopFlag2.spriteName = CountryTranslation(UI_ScoreSumit.Instance.topScores.Score[1]._id); 
		TopFlag3.spriteName = CountryTranslation(UI_ScoreSumit.Instance.topScores.Score[2]._id);
	}
	
	/// <summary>
	/// Maps a few server ids to flag sprite names, so "Brasil" gives "Brazil"; any id not listed is
	/// returned unchanged.
	/// </summary>
	public string CountryTranslation(string CountryID)
	{
		switch(CountryID){
		case "Korea, Republic of":
			return "South Korea";
		case "Brasil":
			return "Brazil";
		case "Republica Dominicana":
			return "Dominican Repubilc";
		case "Trinidad & Tobago":
			return "Trinidad and Tobago";
		default:
			return CountryID;
		}
	}
	
}
