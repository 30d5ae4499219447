/*
 * Fills a fixed table of rows, each holding a flag, an average score and a player count, from a
 * leaderboard result. Each entry's id is mapped to a flag sprite through UI_MapParent.
 */
using UnityEngine;

[System.Serializable]
public class CountryInfo
{
	public UISprite Flag;
	public UILabel Score;
	public UILabel Players;

}

public class UI_GlobalLeaderBoard : MonoBehaviour {

	public static UI_GlobalLeaderBoard Instance = null;
	public CountryInfo[] GlobalLeaderBoardTable;
	

	void Awake(){ Instance = this; }

	void Start () 
	{

	}
	
	
	public void UpdateBoard ( scoreSet LeaderBoard)
	{
		// Stops at the shorter of the table and the results, so any extra rows keep their old
		// text.
		for(int i =0; i <  GlobalLeaderBoardTable.Length &&  i <  LeaderBoard.Score.Length ; i++)
		{
			GlobalLeaderBoardTable[i].Flag.spriteName = UI_MapParent.Instance.CountryTranslation(LeaderBoard.Score[i]._id);

			GlobalLeaderBoardTable[i].Players.text = LeaderBoard.Score[i].playerCount.ToString();		
			GlobalLeaderBoardTable[i].Score.text =LeaderBoard.Score[i].averageScore.ToString(); 
		}


	}
}
