using UnityEngine;

/// <summary>
/// Metres run, from the runner's speed. Unpause starts the count; it goes on while running (or
/// while flying) and stops when the run ends.
/// </summary>
public class Distance : MonoBehaviour
{
	public static Distance Instance;
	public float count;
	public float countSinceDeath;
	public bool running;
	public bool fly;

	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
		if (!(running || fly) || AiGameManager.Instance == null)
		{
			return;
		}
		float step = AiGameManager.Instance.currentSpeed * Time.deltaTime;
		count += step;
		countSinceDeath += step;
	}

	public void Unpause ()
	{
		running = true;
	}
}
