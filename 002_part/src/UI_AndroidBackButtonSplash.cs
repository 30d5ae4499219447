using UnityEngine;

/// <summary>
/// Escape, the Android back key, quits the app from this screen.
/// </summary>
public class UI_AndroidBackButtonSplash : MonoBehaviour
{

	void Execute ()
	{
		Application.Quit();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Execute();
		}
	}
}
