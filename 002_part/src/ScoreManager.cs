using UnityEngine;
using System.Collections;

/// <summary>
/// The run's score. Points are added times currentMutiplier; StartMutiply raises the multiplier
/// for a number of seconds, then it goes back to 1.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public static ScoreManager Instance;
	public float score;
	public float currentMutiplier = 1;
	float multiplyEnd;

	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
		if (currentMutiplier != 1 && Time.time >= multiplyEnd)
		{
			currentMutiplier = 1;
		}
	}

	public void AddScore (float points)
	{
		score += points * currentMutiplier;
	}

	public void StartMutiply (float multiplier, float length)
	{
		currentMutiplier = multiplier;
		multiplyEnd = Time.time + length;
	}
}
