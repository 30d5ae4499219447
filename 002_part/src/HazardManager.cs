using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pool of hazards. The hazards under this object are pooled at Awake; RequestHazard hands out a
/// free one that fits the slot kind and the current difficulty (or an easier one), and RecycleSelf
/// gives it back.
/// </summary>
public class HazardManager : MonoBehaviour
{
	private static HazardManager _sharedInstance = null;

	public static HazardManager SharedInstance
	{
		get
		{
			if (_sharedInstance == null)
			{
				Debug.LogWarning("No Hazard Manager found!");
			}
			return _sharedInstance;
		}
	}

	public bool shouldManageProb;
	public float hazardSpawnProbability = 0.4f;
	public Difficulty currentDifficulty = Difficulty.Easy;
	private List<Hazard> pool = new List<Hazard>();

	void Awake ()
	{
		_sharedInstance = this;
		foreach (Hazard h in GetComponentsInChildren<Hazard>(true))
		{
			if (!pool.Contains(h))
			{
				pool.Add(h);
			}
			h.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// None while the game has hazards switched off.
	/// </summary>
	public Hazard RequestHazard (HazardTrack track)
	{
		if (AiGameManager.Instance != null && AiGameManager.Instance.hazardsOff)
		{
			return null;
		}
		List<Hazard> fits = new List<Hazard>();
		foreach (Hazard h in pool)
		{
			if (!h.IsPlaced && !h.gameObject.activeSelf && h.trackType == track && h.difficulty <= currentDifficulty)
			{
				fits.Add(h);
			}
		}
		if (fits.Count == 0)
		{
			return null;
		}
		return fits[Random.Range(0, fits.Count)];
	}

	public void ChangeDifficulty (Difficulty difficulty)
	{
		currentDifficulty = difficulty;
	}

	public void ReturnHazard (Hazard hazard)
	{
		hazard.transform.parent = transform;
		if (!pool.Contains(hazard))
		{
			pool.Add(hazard);
		}
	}
}
