using UnityEngine;

/// <summary>
/// Shows ten ranked entries; UIscores must have at least ten holders.
/// </summary>
public class UI_HighScore : MonoBehaviour
{

	public UI_HighscoreHolder[] UIscores;

	// Allocated here, so the manager can fill the table before this Awake runs.
	private int[] scoreList = new int[10];
	private int[] distanceList = new int[10];


	void Awake()
	{
		scoreList = new int[10];
		distanceList = new int[10];
		
	}
	
	// Use this for initialization
	void Start ()
	{
		SetUpScores();
	}
	
	

	public void SetUpScores()
	{
		for(int i =0; i<10; i++)
		{
			// A missing key leaves the earlier value in the slot, which is 0 on the first load.
			if(PlayerPrefs.HasKey("Highscore"+i))
			{
				scoreList[i]= PlayerPrefs.GetInt("Highscore"+i);
				 distanceList[i] =PlayerPrefs.GetInt("Distance"+i);
			}
		}

		for(int i =0; i<10; i++)
		{
			UIscores[i].SetVars(scoreList[i],distanceList[i],i+1);
		}

	}
}
