/*
 * On Start, instantiates each of the four manager prefabs whose singleton Instance is still null,
 * so placing this in a scene never duplicates managers already alive.
 */
using UnityEngine;

public class PersistantManagers : MonoBehaviour {
    public AiGameManager GameManager;
    
    public Distance  distance;
    
    public ItemManager items;
    
    public ScoreManager score;

	// Use this for initialization
	void Start () {
        if (AiGameManager.Instance == null)
        {
          Instantiate(GameManager);
        }
        if (Distance.Instance == null)
        {
          Instantiate(distance);
        }
        if (ItemManager.Instance == null)
        {
          Instantiate(items);
        }
        if (ScoreManager.Instance == null)
        {
          Instantiate(score);
        }
	}
}
