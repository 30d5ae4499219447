/*
 * Fills one score row. "n0" adds group separators and no decimals; for example, 4500 gives "4,500
 * M" under an English culture.
 */
using UnityEngine;

public class UI_HighscoreHolder : MonoBehaviour
{
	
	public UILabel ScoreLabel;
	public UILabel DistLabel;
	public UILabel RankLabel;


	public void SetVars(int score, int dist, int pos)
	{
		RankLabel.text=pos.ToString();
		ScoreLabel.text=score.ToString("n0");
		DistLabel.text=dist.ToString("n0")+" M";
	}
}
