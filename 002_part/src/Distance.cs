using UnityEngine;

/// <summary>
/// Metres run. Counts from the runner's speed while running and not paused (or while flying);
/// paused until Unpause.
/// </summary>
public class Distance : MonoBehaviour
{
	public static Distance Instance;
	public float count;
	public float countSinceDeath;
	public bool running;
	public bool fly;
	public bool paused = true;

	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
		if (paused || !(running || fly) || AiGameManager.Instance == null)
		{
			return;
		}
		float step = AiGameManager.Instance.currentSpeed * Time.deltaTime;
		count += step;
		countSinceDeath += step;
	}

	public void Unpause ()
	{
		paused = false;
	}
}
