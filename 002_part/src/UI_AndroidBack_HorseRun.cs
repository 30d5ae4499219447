/*
 * Routes the Escape key to the topmost open menu. The in-game options menu goes first. On the
 * title screen it closes the email panel or quits. Otherwise it tries the end screen, email and
 * rewards panels in that order, and falls back to the in-game manager's back action.
 */
using UnityEngine;

public class UI_AndroidBack_HorseRun : MonoBehaviour
{

	public UI_TweenMenu Emailtween;

	void Execute ()
	{
		if(UI_InGameOptionsMenu.Instance && UI_InGameOptionsMenu.Instance.InOptions)
		{
			UI_InGameOptionsMenu.Instance.BackOnClick(gameObject);
			return;
		}
		if(UI_Title_Screen_Manager.Instance)
		{
			if(Emailtween.entered)
				Emailtween.Exit();
			else
				Application.Quit();
		}
		else
		{


			if (UI_IngameManager.Instance.EndScreenTween.entered)
			{
				UI_IngameManager.Instance.OnHomeClick(gameObject);
				return;
			}
			
			if (UI_IngameManager.Instance.EmailTween.entered)
			{
				UI_IngameManager.Instance.EmailClick();	
				return;
			}
			
			if (UI_IngameManager.Instance.RewardsTween.entered)
			{	
				UI_IngameManager.Instance.ReturnToHome(gameObject);
				return;
			}
			
			
			UI_IngameManager.Instance.AndroidBack();			
		}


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
