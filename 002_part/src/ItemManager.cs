/*
 * Tracks saved coin and gem totals, plus the timers of active power-ups during a run. Awake
 * registers the static Instance, takes UI labels from UI_IngameManager and loads the totals from
 * PlayerPrefs. Start shows the totals and loads upgrade levels. Trigger collisions call Pickup,
 * which adds currency and score, refreshes labels and starts power-ups. The Grab methods set each
 * timer from AiGameManager's per-level arrays. Update counts those timers down, raises blink flags
 * and tells VehicleController when effects fade or end. EndOfRun writes the totals back to
 * PlayerPrefs.
 */
using UnityEngine;

public class ItemManager : Item
{	
	public static ItemManager Instance;	
	
	public int CoinCount;
	public int CoinsThisRun;
	/// <summary>
	/// A float because gem pickups are scaled by gemMultiplier. Example: 3 gems at 1.5 add 4.5, and
	/// labels show the floor.
	/// </summary>
	public float GemCount;	
	public UILabel GemCountLabel;
	public UILabel CoinsCountLabel;

	//counters to count what is seen during a run
	public int checkpointsGrabbed;
	public int checkpointsPassed;
	
	//Multiplier power ups
	public int scoreMultiLevel = -1;
	public bool scoreBlinkStart = false;
	public float scoreMultiplierLength = 0f;
	public float scoreMultiplier = 1.0f;
	public float scoreBlinkLength = 4.0f;
	
	public int gemMultiLevel = -1;
	public bool gemBlinkStart = false;
	public float gemMultiplierLength = 0f;
	public float gemMultiplier = 1.0f;
	public float gemBlinkLength = 4.0f;	
	
	//Magnet
	public int magnetLevel = -1;	
	public bool magnetOn = false;
	public float magnetLength = 0f;
	
	//Shield
	public int shieldLevel = -1;
	public bool shieldOn = false;
	public float shieldLength = 0f;
	public bool shieldBlinkStart = false;
	public float shieldBlinkLength = 4f;
	/// <summary>
	/// Next remaining-time threshold for a shield blink. It halves after each blink and resets to
	/// shieldBlinkLength when the shield ends.
	/// </summary>
	private float shieldBlinkLengthtemp;
	
	//Speed
	public int speedLevel = -1;
	public bool speedOn = false;
	public float speedLength = 0f;
	public bool speedBlinkStart1 = false;
	public float speedBlinkLength = 2f;
	public bool speedBlinkStart2 = false;
	
	//Treasure Chest
	public int treasureLevel = -1;
	
	public GameObject goalObj;
	public GameObject coinObj;
	public GameObject craneObj;
	public GameObject scoreMultiObj;
	public GameObject gemMultiObj;
	public GameObject magnetObj;
	public GameObject shieldObj;
	public GameObject speedObj;
	public GameObject treasureObj;

	void Awake ()
	{	
		Instance = this;
		// UI_IngameManager.Instance must already be set when this Awake runs.
		GemCountLabel = UI_IngameManager.Instance.GemsLabel;
		CoinsCountLabel = UI_IngameManager.Instance.CoinsLabel;
		
		if (PlayerPrefs.HasKey("Coins"))
		{
			CoinCount = PlayerPrefs.GetInt("Coins");
		}
		else
		{
			CoinCount = 0;
		}
		// With no saved key, GemCount keeps its inspector value, while coins are set to 0
		// explicitly.
		if (PlayerPrefs.HasKey("Gems"))
		{
			GemCount = PlayerPrefs.GetFloat("Gems");
		}		

		shieldBlinkLengthtemp = shieldBlinkLength;
	}

	void Start () 
	{		
		GemCountLabel.text = Mathf.Floor(GemCount).ToString();
		CoinsCountLabel.text = CoinCount.ToString();
		AssignPowerLevels();
	}

	void Update ()
	{
		// Every timer counts down by frame time, and a timer at 0 is idle.
		if (gemMultiplierLength > 0)
		{
			gemMultiplierLength -= Time.deltaTime;
			if (gemMultiplierLength <= 0) 
			{
				gemMultiplierLength = 0;
				// At expiry the gem multiplier returns to 1. Before that, the blink flag is raised
				// once, when remaining time first drops to gemBlinkLength or below.
				gemMultiplier = 1.0f;
				gemBlinkStart = false;
			}
			else if (gemMultiplierLength <= gemBlinkLength && gemBlinkStart == false)
			{
				gemBlinkStart = true;
			}
		}
		if (scoreMultiplierLength > 0)
		{
			scoreMultiplierLength -= Time.deltaTime;
			if (scoreMultiplierLength <= 0) 
			{
				scoreMultiplierLength = 0;
				// Only the timer and blink flag live here. The multiplier itself was handed to
				// ScoreManager.StartMutiply along with its length.
				scoreBlinkStart = false;
			}
			else if (scoreMultiplierLength <= scoreBlinkLength && scoreBlinkStart == false)
			{
				scoreBlinkStart = true;
			}
		}
		if (shieldLength > 0)
		{
			shieldLength -= Time.deltaTime;
			if (shieldLength <= 0) 
			{
				shieldLength = 0;
				shieldOn = false;
				shieldBlinkStart = false;
				shieldBlinkLengthtemp = shieldBlinkLength;
				// ShieldPower(1) ends the effect that ShieldGrab starts with ShieldPower(0).
				VehicleController.Instance.ShieldPower(1);
			}
			else if (shieldLength <= shieldBlinkLengthtemp && shieldBlinkLengthtemp >0.7)
			{
				if (shieldBlinkLengthtemp == shieldBlinkLength)
				{
					shieldBlinkStart = true;
				}
				shieldBlinkLengthtemp /= 2f;
				VehicleController.Instance.StartCoroutine("ShieldBlink",0.2f);
			}
		}
		if (speedLength > 0)
		{
			speedLength -= Time.deltaTime;
			if (speedLength <= 0) 
			{
				speedLength = 0;
				speedOn = false;
				speedBlinkStart1 = false;
				speedBlinkStart2 = false;
				VehicleController.Instance.SpeedPower(3);
			}
			else if (speedLength <= 1 && speedBlinkStart2 == false)
			{
				speedBlinkStart2 = true;
				VehicleController.Instance.SpeedPower(2);
			}
			else if (speedLength <= speedBlinkLength && speedBlinkStart1 == false)
			{
				speedBlinkStart1 = true;
				VehicleController.Instance.SpeedPower(1);
			}
		}
		if (magnetLength > 0)
		{
			magnetLength -= Time.deltaTime;
			if (magnetLength <= 0) 	
			{
				magnetLength = 0;
				magnetOn = false;
				VehicleController.Instance.MagnetPower(false,0);
			}
		}
	}

	/// <summary>
	/// Called from ReviveCheck on every path, so totals are saved whether or not the player
	/// revives.
	/// </summary>
	public void EndOfRun()
	{
		PlayerPrefs.SetInt("Coins", CoinCount);
		PlayerPrefs.SetFloat("Gems", GemCount);
	}
	
	public void PositiveAff()
	{
		int positiveAffNum;
		// The integer Range excludes its maximum, so the roll is 1 to 6. Roll 6 plays nothing,
		// which gives a 5 in 6 chance of a sound.
		positiveAffNum = UnityEngine.Random.Range(1,7);
		switch (positiveAffNum)
		{
			case 1:
				AudioManager.SharedInstance.SoundName("SFX_Run_positiveAff_01", 0.2f);
				break;
			case 2:
				AudioManager.SharedInstance.SoundName("SFX_Run_positiveAff_02", 0.2f);
				break;
			case 3:
				AudioManager.SharedInstance.SoundName("SFX_Run_positiveAff_06", 0.2f);
				break;
			case 4:
				AudioManager.SharedInstance.SoundName("SFX_Run_positiveAff_07", 0.2f);
				break;
			case 5:
				AudioManager.SharedInstance.SoundName("SFX_Run_positiveAff_08", 0.2f);
				break;
			case 6:
				break;
		}
	}
	
	public void Pickup(ItemTrigger itemTrigger)
	{
		switch (itemTrigger.itemtype)
		{
			case Item.ItemType.Goal:
				AiGameManager.Instance.FinalTreasureSwitch();
				AudioManager.SharedInstance.SoundName("SFX_Run_EndFF",0.5f);
				PositiveAff();
				// Rewards grow with countSinceDeath. Example: at 10000 the chest shows 10000
				// score, 300 gems and 20 coins, and the same gems and score are added here. Coins
				// are rounded rather than floored. CoinsThisRun grows by the trigger's itemValue,
				// not by the coin reward.
				UI_TreasureChest.Instance.StartRewards(Mathf.FloorToInt(5000 + Distance.Instance.countSinceDeath * 0.5f), Mathf.FloorToInt(100 + Distance.Instance.countSinceDeath * 0.02f), Mathf.FloorToInt(10 + Distance.Instance.countSinceDeath * 0.001f));
				CoinCount += Mathf.RoundToInt(10 + Distance.Instance.countSinceDeath * 0.001f);
				CoinsThisRun += itemTrigger.itemValue;
				CoinsCountLabel.text = CoinCount.ToString();
				GemCount += 100 + Distance.Instance.countSinceDeath * 0.02f;
				GemCountLabel.text = Mathf.Floor(GemCount).ToString();
				ScoreManager.Instance.AddScore((5000 + Distance.Instance.countSinceDeath * 0.5f));
				itemTrigger.gameObject.SetActive(false);
				break;
			case Item.ItemType.Coin:
				AudioManager.SharedInstance.SoundName("SFX_Run_Coin",0.5f);
				PositiveAff();
				// Coins add the trigger's itemValue, and score gets a flat 100 whatever that value
				// is.
				CoinCount += itemTrigger.itemValue;
				CoinsThisRun += itemTrigger.itemValue;
				itemTrigger.gameObject.SetActive(false);
				CoinsCountLabel.text = CoinCount.ToString();
				ScoreManager.Instance.AddScore(100f);
				break;
			case Item.ItemType.Gem:
				AudioManager.SharedInstance.SoundName("SFX_Run_Gem",0.5f);
				// Gems are scaled by the current multiplier, but score uses the raw value times
				// 10.
				GemCount += itemTrigger.itemValue * gemMultiplier;
				GemCountLabel.text = Mathf.Floor(GemCount).ToString();
				ScoreManager.Instance.AddScore(itemTrigger.itemValue * 10f);
				if (magnetOn)
				{
					// With the magnet on, a LerpGem prefab is loaded from Resources at the pickup
					// spot and given this pickup's material.
					GameObject LerpGem = Instantiate(Resources.Load ("LerpGem" ), itemTrigger.transform.position, Quaternion.identity) as GameObject;
					LerpGem.SendMessage("MatChange",itemTrigger.mat);
				}
				itemTrigger.gameObject.SetActive(false);
				break;
			case Item.ItemType.ScoreMulti:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpScore",0.5f);
				PositiveAff();
				itemTrigger.gameObject.SetActive(false);
				ScoreManager.Instance.AddScore(50f);
				// Power-ups use the saved level of their own type. The magnet case alone adds no
				// score.
				ScoreMultiGrab (scoreMultiLevel);
				break;
			case Item.ItemType.GemMulti:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpGem",0.5f);
				PositiveAff();
				itemTrigger.gameObject.SetActive(false);
				ScoreManager.Instance.AddScore(50f);
				GemMultiGrab(gemMultiLevel);
				break;
			case Item.ItemType.Shield:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpShield",0.7f);
				itemTrigger.gameObject.SetActive(false);
				ScoreManager.Instance.AddScore(50f);
				ShieldGrab(shieldLevel);
				break;
			case Item.ItemType.Speed:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpSpeed",0.7f);
				itemTrigger.gameObject.SetActive(false);
				ScoreManager.Instance.AddScore(50f);
				SpeedGrab(speedLevel);
				break;
			case Item.ItemType.Magnet:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpMagnet",0.7f);
				itemTrigger.gameObject.SetActive(false);
				MagnetGrab(magnetLevel);
				break;
			case Item.ItemType.Treasure:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpTreasure",0.5f);
				itemTrigger.gameObject.SetActive(false);
				ScoreManager.Instance.AddScore(50f);
				TreasureGrab(treasureLevel);
				break;
			case Item.ItemType.Crane:
				AudioManager.SharedInstance.SoundName("SFX_Run_pUpCrane",0.4f);
				ScoreManager.Instance.AddScore(50f);
				// The crane pickup starts flight through AiGameManager instead of a local timer.
				AiGameManager.Instance.FlyStart();
				itemTrigger.gameObject.SetActive(false);
				break;
		}	
	}
		
	/// <summary>
	/// Each checkpoint grab gives itemValue gems and 500 score. The ring label shows grabs mod 15,
	/// and each 15th grab also gives itemValue coins and 500 more score. Example: the 15th grab
	/// shows 0 and pays the bonus.
	/// </summary>
	public void Pickup(PlayerTrigger itemTrigger)
	{
		AudioManager.SharedInstance.SoundName("SFX_Run_Gem",0.5f);
		GemCount += itemTrigger.itemValue;
		GemCountLabel.text = Mathf.Floor(GemCount).ToString();
		ScoreManager.Instance.AddScore(500f);
	
		this.checkpointsGrabbed++;

		if (UI_RingCounter.Instance)
		{
			UI_RingCounter.Instance.UpdateLabel(this.checkpointsGrabbed % 15);
		}

		if ((this.checkpointsGrabbed % 15) == 0)
		{
			AudioManager.SharedInstance.SoundName("SFX_Run_Coin",0.5f);
			CoinCount += itemTrigger.itemValue;
			CoinsCountLabel.text = CoinCount.ToString();
			ScoreManager.Instance.AddScore(500f);		
		}
	}
	
	public void Missed(PlayerTrigger itemTrigger)
	{
		this.checkpointsPassed++;
	}
	
	/// <summary>
	/// Returns true when the player can continue. A spare life is spent first. With no lives, 5
	/// coins are taken and lives is incremented. Example: lives 0 and coins 7 become coins 2 and
	/// lives 1.
	/// </summary>
	public bool ReviveCheck()
	{
		if (AiGameManager.Instance.lives > 0)
		{
			AiGameManager.Instance.lives--;
			VehicleController.Instance.ChangeModel();
			EndOfRun();
			return true;
		}
		if (CoinCount >= 5)
		{
			CoinCount -= 5;
			AiGameManager.Instance.lives++;
			VehicleController.Instance.ChangeModel();
			EndOfRun();
			return true;
		}
		else 
		{
			EndOfRun();
			return false;
		}
	}
	
	public void ScoreMultiGrab(int level)
	{
		// The level must be a valid index into both AiGameManager arrays.
		ScoreManager.Instance.StartMutiply(AiGameManager.Instance.scoreMultiplierRange[level],AiGameManager.Instance.scoreMultiplierLengthRange[level]);
		scoreMultiplierLength = AiGameManager.Instance.scoreMultiplierLengthRange[level];
	}
	
	public void GemMultiGrab(int level)
	{
		// A new pickup replaces the current multiplier and timer rather than adding to them.
		gemMultiplier = AiGameManager.Instance.gemMultiplierRange[level];
		gemMultiplierLength = AiGameManager.Instance.gemMultiplierLengthRange[level];
	}
	
	public void ShieldGrab(int level)
	{
		shieldOn = true;
		VehicleController.Instance.ShieldPower(0);
		shieldLength = AiGameManager.Instance.shieldLengthRange[level];
	}
	
	public void SpeedGrab(int level)
	{
		speedOn = true;
		VehicleController.Instance.SpeedPower(0);
		speedLength = AiGameManager.Instance.speedLengthRange[level];
	}
	
	public void MagnetGrab(int level)
	{
		magnetOn = true;
		VehicleController.Instance.MagnetPower(true,level);
		magnetLength = AiGameManager.Instance.magnetLengthRange[level];
	}
	
	public void TreasureGrab(int level)
	{
		int treasureGrab;
		// The roll is 0 to 4, an even chance among five power-ups. Each uses the treasure level,
		// not that power-up's own level.
		treasureGrab = UnityEngine.Random.Range(0,5);
		switch(treasureGrab)
		{
			case 0:
				ScoreMultiGrab(level);
				break;
			case 1:
				GemMultiGrab(level);
				break;
			case 2:
				ShieldGrab(level);
				break;
			case 3:
				SpeedGrab(level);
				break;
			case 4:
				MagnetGrab(level);
				break;
		}
	}
	
	public void AssignPowerLevels()
	{	
		// Missing keys leave the -1 defaults in place.
		if (PlayerPrefs.HasKey("MutiplierLevel"))
		{
		scoreMultiLevel = PlayerPrefs.GetInt("MutiplierLevel");
		}
		if (PlayerPrefs.HasKey("GemLevel"))
		{
		gemMultiLevel = PlayerPrefs.GetInt("GemLevel");
		}
		if (PlayerPrefs.HasKey("MagnetLevel"))
		{
		magnetLevel = PlayerPrefs.GetInt("MagnetLevel");
		}
		if (PlayerPrefs.HasKey("ShieldLevel"))
		{
		shieldLevel = PlayerPrefs.GetInt("ShieldLevel");
		}
		if (PlayerPrefs.HasKey("SpeedLevel"))
		{
		speedLevel = PlayerPrefs.GetInt("SpeedLevel");
		}
		if (PlayerPrefs.HasKey("TreasureLevel"))
		{
		treasureLevel = PlayerPrefs.GetInt("TreasureLevel");
		}
	}
	
}
