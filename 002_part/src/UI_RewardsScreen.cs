/*
 * Copies score entries into the flag, player-count and score widgets row by row, stopping at the
 * shorter array, so any extra rows stay untouched.
 */
using UnityEngine;

public class UI_RewardsScreen : MonoBehaviour {
	public static UI_RewardsScreen Instance;
	public CountryInfo[] Leaderboard;
	
	void Awake(){
		Instance = this;
	}
	
	public void UpdateLeaderBoard(scoreSet glb)
	{
		for (int i = 0; i < Leaderboard.Length && i < glb.Score.Length; i++)
		{
			Leaderboard[i].Flag.spriteName = UI_MapParent.Instance.CountryTranslation(glb.Score[i]._id);
			Leaderboard[i].Players.text = glb.Score[i].playerCount.ToString();
			Leaderboard[i].Score.text = glb.Score[i].averageScore.ToString();
		}
	}
}
