/*
 * Keeps a ten-slot table of scores and distances in PlayerPrefs under "Highscore"+i and
 * "Distance"+i. Missing slots are seeded in Awake, and every linked UI_HighScore is repainted
 * after loading or after a score is inserted.
 */
using UnityEngine;

public class UI_HighscoreManager : MonoBehaviour
{
	public static UI_HighscoreManager Instance;

	public UI_HighScore[] Tables;

	private int[] scoreList;
	private int[] distanceList;

	void Awake()
	{
		Instance = this;
	
		for(int i =0; i<10; i++)
		{
			if(!PlayerPrefs.HasKey("Highscore"+i))
			{
				// Seeds descend by slot: slot 0 gets 100000 and 4500, and slot 9 gets 10000 and
				// 450.
				PlayerPrefs.SetInt("Highscore"+i,10000*(10-i));
				PlayerPrefs.SetInt("Distance"+i,450*(10-i));
			}
		}

		scoreList = new int[10];
		distanceList = new int[10];


		for(int i =0; i<10; i++)
		{
			if(PlayerPrefs.HasKey("Highscore"+i))
			{
				scoreList[i]= PlayerPrefs.GetInt("Highscore"+i);
				distanceList[i] =PlayerPrefs.GetInt("Distance"+i);
			}
		}

		UpdateTables();
		
	}

	void UpdateTables()
	{

		foreach(UI_HighScore table in Tables)
		{
			if(table != null)
				table.SetUpScores();
		}

	}

	void WriteScores()
	{
		for(int i =0; i <10;i++)
		{
			PlayerPrefs.SetInt("Highscore"+i,scoreList[i]);
			PlayerPrefs.SetInt("Distance"+i,distanceList[i]);
		}
	}

	public void CheckNewHighScore(int score, int dist)
	{
		// 50 means no slot was found. The first slot holding a strictly lower score is taken, so a
		// tied score goes below the existing entry.
		int insertIndex = 50;
		for(int i=0;i < 10; i++)
		{
			if(scoreList[i]<score && insertIndex==50)
			{
				insertIndex=i;
			}
		}

		// new high score
		if(insertIndex != 50)
		{
			// Shifts the lower entries down one place, and the old slot 9 drops off.
			for(int i =9; i > insertIndex ; i--)
			{
				scoreList[i]=scoreList[i-1];
				distanceList[i]=distanceList[i-1];
			}

			scoreList[insertIndex]=score;
			distanceList[insertIndex]=dist;

			WriteScores();
			
			// Repaint tables
			UpdateTables();


		}



	}


}
