/*
 * Drives one checkpoint button. Checkpoint 0 starts a normal run, and higher checkpoints restart
 * the game manager at that point for a coin fee, provided the player has reached it. The furthest
 * checkpoint reached comes from the PlayerPrefs key "Checkpoint", which UpdateCheckpoints reads
 * and SetUpCheckpointColors calls before painting.
 */
using UnityEngine;

public class UI_Checkpoint : MonoBehaviour
{

	public UISprite CheckpointSprite;
	public UISprite LabelSprite;
	public UILabel CheckpointLabel;
	public UI_Selection Button;
	public int CheckpointNumber;
	public UI_TweenMenu CheckpointTween;
	private int maxCheckpoint;

	private int cost;

	string GreenSFX = "SFX_Fly_EndGood_01";
	string BlueSFX = "SFX_FE_back03";


	void Start ()
	{
		// Fee tiers: checkpoint 0 is free, 1 to 4 cost 1 coin, 5 to 8 cost 3, and 9 or above cost
		// 5. For example, checkpoint 6 costs 3.
		if(CheckpointNumber==0)
			cost=0;
		else if(CheckpointNumber<=4)
			cost=1;
		else if(CheckpointNumber<=8)
			cost=3;
		else
			cost=5;

	}

	void OnEnable()
	{
		UIEventListener.Get(Button.gameObject).onClick += OnButtonClick;
	}
	
	void OnDisable()
	{
		UIEventListener.Get(Button.gameObject).onClick -= OnButtonClick;
	}

	void OnButtonClick(GameObject Button)
	{
		if(CheckpointNumber == 0)
		{
			// normal Start here
			UI_Title_Screen_Manager.Instance.StartPlay();
			MusicManager.Instance.ForcePlaySong("FREE_AT_LAST_NORMAL");
			AiGameManager.Instance.CheckpointUsed=false;
		}else
		{
			
			// maxCheckpoint stays 0 until UpdateCheckpoints runs, so before that every checkpoint
			// above 0 only plays the refusal sound.
			if(maxCheckpoint >= CheckpointNumber && ItemManager.Instance.CoinCount>=cost)
			{
				// Coins are taken and saved before the restart; then the run begins and a loading
				// screen is shown.
				ItemManager.Instance.CoinCount-=cost;
				PlayerPrefs.SetInt("Coins",ItemManager.Instance.CoinCount);
				
				AiGameManager.Instance.trackStarted=false;
				AiGameManager.Instance.ResetGameManager(true,CheckpointNumber);

				AiGameManager.Instance.StartGame();

				AudioManager.instance.SoundName(GreenSFX,0.4f,false,128);
				AiGameManager.Instance.CheckpointUsed=true;
				UI_IngameManager.Instance.LoadingScreen("HorseRun", true);
			}
			else
			{
				print(BlueSFX);
				AudioManager.instance.SoundName(BlueSFX,0.4f,false,128);		
			}
		}

	}
	
	
	public void TweenOut()
	{
		if (Button.enabled)
			CheckpointTween.Exit();
	}
	
	public void UpdateCheckpoints()
	{
		if (PlayerPrefs.HasKey("Checkpoint"))
			maxCheckpoint = PlayerPrefs.GetInt("Checkpoint");
		else 
		{
			PlayerPrefs.SetInt("Checkpoint",0);
			maxCheckpoint = 0;
		}
	}
	
	public void SetUpCheckpointColors()
	{
		UpdateCheckpoints();

		if(CheckpointNumber != 0)
			CheckpointLabel.text="x "+cost;

		// Reached checkpoints turn green when affordable and cyan when not, and checkpoint 0 is
		// magenta. Unreached ones turn red and have their button disabled.
		if(maxCheckpoint >= CheckpointNumber)
		{
			if(ItemManager.Instance.CoinCount >= cost)
				CheckpointSprite.color = Color.green;
			else
				CheckpointSprite.color = Color.cyan;


			if(CheckpointNumber!=0)
			LabelSprite.enabled = true;

			if(CheckpointNumber != 0)
			{
			CheckpointLabel.enabled = true;
			CheckpointLabel.text = ("X " + cost);
			Button.enabled = true;
			}

			if(CheckpointNumber == 0)
				CheckpointSprite.color = Color.magenta;



		}else if (CheckpointNumber != 0)
		{
			LabelSprite.enabled = false;
			CheckpointSprite.color = Color.red;
			CheckpointLabel.enabled = false;
			Button.enabled = false;
		}
	}
}
