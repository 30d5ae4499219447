/*
 * Runs the power-up shop for six upgrades, each with a level from 0 to 5 saved in PlayerPrefs,
 * plus a bar, a price label, a buy sprite and a particle emitter. SetUpScreen loads or seeds the
 * levels, then writes prices and colours. Each click handler goes through calculateBuy, which
 * spends gems held by ItemManager, saves the new level and gem total, and repaints. Any change to
 * gems or levels must end with setUpAllColor, so that affordability colours match the gem count.
 */
using UnityEngine;

public class UIPowerups : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake to the instance that woke last, so other scripts can reach the shop before its
	/// Start runs.
	/// </summary>
	public static UIPowerups Instance;	


	[HideInInspector]
	public UIButton ShieldBuy;
	[HideInInspector]
	public UIButton SpeedBuy;
	[HideInInspector]
	public UIButton GemsBuy;
	[HideInInspector]
	public UIButton MutiplierBuy;
	[HideInInspector]
	public UIButton TreasureBuy;
	[HideInInspector]
	public UIButton MagnetBuy;
	[HideInInspector]
	public UIButton GiveMeMoney;
	[HideInInspector]
	public UIButton ResetPlayerPrefs;


	[HideInInspector]
	public UIPowerupBar ShieldBar;
	[HideInInspector]
	public UIPowerupBar SpeedBar;
	[HideInInspector]
	public UIPowerupBar GemBar;
	[HideInInspector]
	public UIPowerupBar MutiplierBar;
	[HideInInspector]
	public UIPowerupBar TreasureBar;
	[HideInInspector]
	public UIPowerupBar magnetBar;



	/// <summary>
	/// Current level per upgrade, mirrored in PlayerPrefs under keys such as "SpeedLevel". Level 5
	/// is the cap used by calculateBuy and by the labels.
	/// </summary>
	public int shieldLevel=0;
	public int speedLevel=0;
	public int gemsLevel=0;
	public int mutiplierLevel=0;
	public int treasureLevel=0;
	public int magnetLevel=0;

	public int qc;

	public UILabel GemDisplay;


	public UILabel ShieldLabel;
	public UILabel SpeedLabel;
	public UILabel GemsLabel;
	public UILabel MutiplierLabel;
	public UILabel TreasureLable;
	public UILabel MagnetLabel;


	public GameObject GemEmitter;
	public GameObject ShieldEmitter;
	public GameObject SpeedEmitter;
	public GameObject MutiplierEmitter;
	public GameObject TreasureEmitter;
	public GameObject MagnetEmitter;


	[HideInInspector]
	public UISprite ShieldBuySprite;
	[HideInInspector]
	public UISprite SpeedBuySprite;
	[HideInInspector]
	public UISprite GemBuySprite;
	[HideInInspector]
	public UISprite MutiplierBuySprite;
	[HideInInspector]
	public UISprite TreasureBuySprite;
	[HideInInspector]
	public UISprite MagnetBuySprite;

	/// <summary>
	/// Bar segments for each upgrade. setColor reads element 0 to decide whether to repaint, so
	/// each array needs at least one entry.
	/// </summary>
	public UISprite[] SpeedB;
	public UISprite[] ShieldB;
	public UISprite[] GemB;
	public UISprite[] MutiplierB;
	public UISprite[] TreasureB;
	public UISprite[] MagnetB;


	/// <summary>
	/// Level written for any upgrade that has no saved key, both on first run and after a reset.
	/// </summary>
	private int MinItemLevel=0;

	void Awake() {
		Instance=this;
	}



	// Use this for initialization
	void Start () 
	{
		SetUpScreen();

	}


	public void SetUpScreen()
	{
		SetText();
		// Floor drops any fractional part of the gem total before it is displayed.
		GemDisplay.text=Mathf.Floor(ItemManager.Instance.GemCount).ToString();
		SetUpPrefs();
		setUpAllColor();
	}



	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so disabling and re-enabling the panel
		// does not attach them twice.
		UIEventListener.Get(SpeedBuy.gameObject).onClick += speedOnClick;
		UIEventListener.Get(ShieldBuy.gameObject).onClick += shieldOnClick;
		UIEventListener.Get(GemsBuy.gameObject).onClick += gemOnClick;
		UIEventListener.Get(MutiplierBuy.gameObject).onClick += mutiplierOnClick;
		UIEventListener.Get(TreasureBuy.gameObject).onClick += treasureOnClick;
		UIEventListener.Get(MagnetBuy.gameObject).onClick += magnetOnClick;

		UIEventListener.Get(GiveMeMoney.gameObject).onClick += GiveMoneyOnClick;
		UIEventListener.Get(ResetPlayerPrefs.gameObject).onClick += ResetPrefsOnClick; 
		
		
	}
	
	void OnDisable ()
	{
		UIEventListener.Get(SpeedBuy.gameObject).onClick -= speedOnClick;
		UIEventListener.Get(ShieldBuy.gameObject).onClick -= shieldOnClick;
		UIEventListener.Get(GemsBuy.gameObject).onClick -= gemOnClick;
		UIEventListener.Get(MutiplierBuy.gameObject).onClick -= mutiplierOnClick;
		UIEventListener.Get(TreasureBuy.gameObject).onClick -= treasureOnClick;
		UIEventListener.Get(MagnetBuy.gameObject).onClick -= magnetOnClick;

		UIEventListener.Get(GiveMeMoney.gameObject).onClick -= GiveMoneyOnClick;
		UIEventListener.Get(ResetPlayerPrefs.gameObject).onClick -= ResetPrefsOnClick;
	}




	/// <summary>
	/// Adds 1000 gems, saves the total and recolours any buy buttons that have become affordable.
	/// </summary>
	void GiveMoneyOnClick (GameObject Button)
	{
		ItemManager.Instance.GemCount+=1000;
		GemDisplay.text=Mathf.Floor(ItemManager.Instance.GemCount).ToString();
		PlayerPrefs.SetFloat("Gems",ItemManager.Instance.GemCount);
		setUpAllColor();
	}
	void ResetPrefsOnClick (GameObject Button)
	{
		// Clears every PlayerPrefs key, not only the power-up levels; SetUpPrefs then writes each
		// level back as MinItemLevel, and the item manager drops its gems and takes those levels.
		PlayerPrefs.DeleteAll();
		ItemManager.Instance.GemCount = 0;
		SetUpPrefs();
		ItemManager.Instance.AssignPowerLevels();
		setUpAllColor();
	}




	void speedOnClick(GameObject Button)
	{

		if(speedLevel<5)
		{
			calculateBuy(ref SpeedLabel , ref speedLevel, SpeedBar, "SpeedLevel" , SpeedEmitter);			
		}
	}
	
	void shieldOnClick(GameObject Button)
	{
		 calculateBuy(ref ShieldLabel , ref shieldLevel, ShieldBar, "ShieldLevel" , ShieldEmitter);
	}
	
	void gemOnClick(GameObject Button)
	{
		calculateBuy(ref GemsLabel , ref gemsLevel, GemBar, "GemLevel" , GemEmitter);
			
	}
	
	void mutiplierOnClick(GameObject Button)
	{
		calculateBuy(ref MutiplierLabel , ref mutiplierLevel, MutiplierBar, "MutiplierLevel" , MutiplierEmitter);
	}
	
	void magnetOnClick(GameObject Button)
	{
		calculateBuy(ref MagnetLabel , ref magnetLevel, magnetBar, "MagnetLevel" , MagnetEmitter);
	}
	
	void treasureOnClick(GameObject Button)
	{
			calculateBuy(ref TreasureLable, ref treasureLevel, TreasureBar, "TreasureLevel", TreasureEmitter);
	}







// set up prefs
	void SetUpPrefs()
	{
		GemDisplay.text=Mathf.Floor(ItemManager.Instance.GemCount).ToString();


		// A missing key is filled with MinItemLevel and written back, so the key exists from then
		// on.
		if(PlayerPrefs.HasKey("SpeedLevel"))
		{
			speedLevel=PlayerPrefs.GetInt("SpeedLevel");
		}else
		{
			speedLevel=MinItemLevel;
			PlayerPrefs.SetInt("SpeedLevel",MinItemLevel);
		}
		SpeedBar.SetBars(speedLevel);
	   


		
		if(PlayerPrefs.HasKey("ShieldLevel"))
		{
			shieldLevel=PlayerPrefs.GetInt("ShieldLevel");
		}else
		{
			shieldLevel=MinItemLevel;
			PlayerPrefs.SetInt("ShieldLevel",MinItemLevel);
		}
		ShieldBar.SetBars(shieldLevel);

		
		
		if(PlayerPrefs.HasKey("GemLevel"))
		{
			gemsLevel=PlayerPrefs.GetInt("GemLevel");
		}else
		{
			gemsLevel=MinItemLevel;
			PlayerPrefs.SetInt("GemLevel",MinItemLevel);
		}
		GemBar.SetBars(gemsLevel);
		
		
		if(PlayerPrefs.HasKey("MutiplierLevel"))
		{
			mutiplierLevel=PlayerPrefs.GetInt("MutiplierLevel");
		}else
		{
			mutiplierLevel=MinItemLevel;
			PlayerPrefs.SetInt("MutiplierLevel",MinItemLevel);
		}
		MutiplierBar.SetBars(mutiplierLevel);
		
		if(PlayerPrefs.HasKey("TreasureLevel"))
		{
			treasureLevel=PlayerPrefs.GetInt("TreasureLevel");
		}else
		{
			treasureLevel=MinItemLevel;
			PlayerPrefs.SetInt("TreasureLevel",MinItemLevel);
		}
		TreasureBar.SetBars(treasureLevel);
		
		if(PlayerPrefs.HasKey("MagnetLevel"))
		{
			magnetLevel=PlayerPrefs.GetInt("MagnetLevel");
		}else
		{
			magnetLevel=MinItemLevel;
			PlayerPrefs.SetInt("MagnetLevel",MinItemLevel);
		}
		magnetBar.SetBars(magnetLevel); 
			
		// Labels are refreshed only after all six levels are loaded, because each price depends on
		// its level.
		SetText();
	}










	/// <summary>
	/// The price of the next level is level*500+1500. Level 0 costs 1500, level 3 costs 3000 and
	/// level 4 costs 3500; at level 5 nothing is bought. level is passed by ref so the caller's
	/// field is advanced, while the label is only written to. A click with too few gems does
	/// nothing.
	/// </summary>
	void calculateBuy(ref UILabel label, ref int level, UIPowerupBar bar, string pref, GameObject emitter)
	{
		if(level<5)
		{
			if(ItemManager.Instance.GemCount>= level*500+1500)
			{
				ItemManager.Instance.GemCount-=level*500+1500;
				level=level+1;
				// The new level and the reduced gem total are both saved at once, so the purchase
				// persists even if no later save happens.
				PlayerPrefs.SetInt(pref,level);
				ItemManager.Instance.AssignPowerLevels();
				GemDisplay.text=Mathf.Floor(ItemManager.Instance.GemCount).ToString();
				PlayerPrefs.SetFloat("Gems",ItemManager.Instance.GemCount);
				
				// After a purchase the label shows the next level's price; for example, going from
				// 2 to 3 shows 3000, and reaching 5 shows "Max".
				if(level<5)
					label.text=((level)*500+1500).ToString();
				else
					label.text="Max";
				
				// The emitter object needs an FXManager component.
				emitter.GetComponent<FXManager>().StartEmit();
				AudioManager.instance.SoundName("SFX_FE_powerUP",0.4f,false,128);
				bar.SetBars(level);
				setUpAllColor();
			}
		}
	}





	/// <summary>
	/// Writes each upgrade's label with the same price formula as calculateBuy, or "Max" once the
	/// level is 5 or higher.
	/// </summary>
	void SetText()
	{
		GemDisplay.text=Mathf.Floor(ItemManager.Instance.GemCount).ToString();

		//Speed Label 
		if(speedLevel<5)
		{
			SpeedLabel.text=((speedLevel)*500+1500).ToString();		
		}else{
			SpeedLabel.text="Max";
		}

		//Shield label
		if(shieldLevel<5)
		{
			ShieldLabel.text=((shieldLevel)*500+1500).ToString();		
		}else{
			ShieldLabel.text="Max";
		}

		// Treasure label
		if(treasureLevel<5)
		{
			TreasureLable.text=((treasureLevel)*500+1500).ToString();		
		}else{
			TreasureLable.text="Max";
		}


		// magnet label
		if(magnetLevel<5)
		{
			MagnetLabel.text=((magnetLevel)*500+1500).ToString();		
		}else{
			MagnetLabel.text="Max";
		}
		

		//mutiplier label
		if(mutiplierLevel<5)
		{
			MutiplierLabel.text=((mutiplierLevel)*500+1500).ToString();		
		}else{
			MutiplierLabel.text="Max";
		}

		//gem label
		if(gemsLevel<5)
		{
			GemsLabel.text=((gemsLevel)*500+1500).ToString();		
		}else{
			GemsLabel.text="Max";
		}

	}



	/// <summary>
	/// Each call keeps one upgrade's bar and buy widgets in step with its level and with whether
	/// the gem count covers its next price.
	/// </summary>
	void setUpAllColor()
	{
		setColor(speedLevel, SpeedB, SpeedBuySprite, SpeedLabel);
		setColor(shieldLevel , ShieldB ,ShieldBuySprite, ShieldLabel );
		setColor(magnetLevel,MagnetB,MagnetBuySprite, MagnetLabel);
		setColor(mutiplierLevel,MutiplierB,MutiplierBuySprite, MutiplierLabel);
		setColor(gemsLevel,GemB,GemBuySprite,GemsLabel );
		setColor(treasureLevel, TreasureB, TreasureBuySprite,TreasureLable );

	}

	void setColor(int level , UISprite[] bar, UISprite buyButton, UILabel label)
	{


		// Bars are grey at level 0 and white at any other level. Checking only element 0 skips
		// repainting when the array already has the right colour.
		if(level==0 && bar[0].color!=Color.gray)
		{
			foreach(UISprite s in bar)
			{
				s.color=Color.gray;
			}
			
		}else if(level!=0 && bar[0].color!=Color.white)
		{

			foreach(UISprite s2 in bar)
			{
				s2.color=Color.white;
			}

		}

		// An upgrade is affordable when its next price is at most the gem count; for example,
		// level 1 needs 2000 gems. Otherwise the button greys out and the price label turns blue.
		if((level)*500+1500<=ItemManager.Instance.GemCount)
		{

			buyButton.color=Color.white;
			label.color=Color.white;

		}else
		{
			buyButton.color=Color.gray;
			label.color=Color.blue;
			
		}
	}





}
