/*
 * Runs the in-game options screen: a main option bar, category buttons that each map to a submenu
 * tween, a credits overlay and a costume picker. Awake sets the singleton and defaults the
 * selection to the power-ups button and menu. Start loads the saved dress from the PlayerPrefs key
 * "LastDress" and builds the costume frames. Click handlers subscribed in OnEnable set
 * currentSelection and call SwitchMenu, which exits currentMenu and then enters the menu mapped
 * from currentSelection. FixedUpdate hands an idle animation from one costume animator to the
 * next. Dress numbers run opposite to the field names, so CostumeZero is dress 2.
 */
using UnityEngine;
using System.Collections;

public class UI_InGameOptionsMenu : MonoBehaviour {
	/// <summary>
	/// Tracks which of the three costume animators is playing the showcase idle; FixedUpdate moves
	/// it from one to two to three and back to one.
	/// </summary>
	private enum costumeState{one, two, three};
	public UI_TweenMenu MainOptionBar;
	public UI_Selection PowerUpsButton;
	public UI_Selection OutfitsButton;
	public UI_Selection MusicButton;
	public UI_Selection AchivementsButton;
	public UI_Selection BookButton;
	public UI_Selection SettingsButton;
	public UI_Selection BackButton;
	public UI_Selection CreditsButton;
	public UI_Selection WebPageButton;
	public UI_TweenMenu PowerUpTween;
	public UI_TweenMenu OutfitsMenu;
	public UI_TweenMenu MusicTween;
	public UI_TweenMenu AchivementsTween;
	public UI_TweenMenu BookTween;
	public UI_TweenMenu SettingsTween;
	public UI_TweenMenu CreditsTween;
	public UI_TweenMenu WebPageTween;
	public static UI_InGameOptionsMenu Instance;
	public Animator Costume1;
	public Animator Costume2;
	public Animator Costume3;
	public UILabel CostumeGemCount;
	private Animator currentAnimator;
	private costumeState cs;
	private int costume1check;
	private int costume2check;
	/// <summary>
	/// Latch so that one Idle3 state on the current animator causes only one handoff; it is set
	/// again only after the next animator reports Idle2.
	/// </summary>
	private bool costumeCheck = true;
	public UI_TweenMenu currentMenu;
	public UI_Selection currentSelection;
	public Transform CreditsPanel;
	public GameObject ForwardEvents;
	public string CostumeFX = "SFX_Run_positiveAff_03";
	private bool credits;
	public bool InOptions;
	private int currentCostume;
	
	public Costume CostumeZero;
	public Costume CostumeOne;
	public Costume CostumeTwo;

	void Awake(){
		Instance = this;
		currentSelection = PowerUpsButton;
		currentMenu = PowerUpTween;
	}
	// Use this for initialization
	void Start () {
		CostumeOne.Start();
		CostumeTwo.Start();
		GetCostumeInformation();
		SetUpCostumeScreen();
	}
	
	private void GetCostumeInformation(){
		if (!PlayerPrefs.HasKey("LastDress"))
		{
			PlayerPrefs.SetInt("LastDress", 2);
		}
		
		// The first-run default of 2 selects CostumeZero, which Costume0onclick lets the player
		// pick without an unlock check; the value is also copied into AiGameManager.
		AiGameManager.Instance.dressNum = PlayerPrefs.GetInt ("LastDress");

		currentAnimator = Costume1;
		cs = costumeState.one;

		// Costume1 starts its Idle2 cycle while the other two are held on Idle3, which matches the
		// currentAnimator and cs values set above.
		if (Costume1)
		{
			Costume1.SetTrigger("Idle2");
		}
		if (Costume2)
		{
			Costume2.SetTrigger("Idle3");
		}
		if (Costume3)
		{
			Costume3.SetTrigger("Idle3");
		}
	}
	
	/// <summary>
	/// Clears all three selections before marking one, so exactly one frame is selected for
	/// dressNum 0, 1 or 2 and none for any other value.
	/// </summary>
	private void SetUpCostumeScreen(){
		CostumeZero.Selected = false;
		CostumeOne.Selected = false;
		CostumeTwo.Selected = false;
		
		// "n0" groups digits and shows no decimals; under an English culture, 12345 becomes
		// 12,345.
		CostumeGemCount.text = ItemManager.Instance.GemCount.ToString("n0");
		
		// 2 maps to CostumeZero, 1 to CostumeOne and 0 to CostumeTwo.
		switch(AiGameManager.Instance.dressNum){
		case 2:
			CostumeZero.Selected = true;
			break;
		case 1:
			CostumeOne.Selected = true;
			break;
		case 0:
			CostumeTwo.Selected = true;
			break;
		}
		
		CostumeZero.SetUpFrame();
		CostumeOne.SetUpFrame();
		CostumeTwo.SetUpFrame();

	}
	
	
	void FixedUpdate(){
		
		if (currentAnimator)
		{
			// The state is read once per step from layer 0, before any switch, so in the step
			// where a handoff happens the Idle2 check below still sees the old animator.
			AnimatorStateInfo aniState = currentAnimator.GetCurrentAnimatorStateInfo(0);


			// Example: Costume1 reaches Idle3 while the latch is set, so Costume2 gets Idle2, cs
			// becomes two and the latch clears; the latch is set again once Costume2 is seen in
			// Idle2.
			if (aniState.IsName("Base Layer.Idle3") && costumeCheck){
				costumeCheck = false;
				switch (cs)
				{
				case costumeState.one:
					currentAnimator = Costume2;
					currentAnimator.SetTrigger("Idle2");
					cs = costumeState.two;
					break;
				case costumeState.two:
					currentAnimator = Costume3;
					currentAnimator.SetTrigger("Idle2");
					cs = costumeState.three;
					break;
				case costumeState.three:
					currentAnimator = Costume1;
					currentAnimator.SetTrigger("Idle2");
					cs = costumeState.one;
					break;
				}
			}
			
			if (aniState.IsName("Base Layer.Idle2") && !costumeCheck){
				costumeCheck = true;
			}
		}
		
	}

	
	public void OpenOptions()
	{
		StartCoroutine("OptionsEnterSequence");
	}
	
	IEnumerator OptionsEnterSequence()
	{
		InOptions = true;
		yield return MainOptionBar.StartCoroutine("EnterSequence");

		// A null currentMenu is only assigned here; PowerUpTween is entered below only when
		// currentSelection is also null.
		if (currentMenu == null)
		{
			currentMenu = PowerUpTween;
		}
		else
		{
			currentMenu.Enter();
		}
		
		if (currentSelection == null)
		{
			currentSelection = PowerUpsButton;
			PowerUpTween.Enter();
			UIPowerups.Instance.SetUpScreen();
		}
		// Highlights the selection, whether it was restored or just defaulted.
		currentSelection.Select(true, false);
	}
	
	public void CloseOptions()
	{
		// Both exits start without waiting, and currentMenu must already be set, as
		// OptionsEnterSequence ensures.
		currentMenu.Exit();
		MainOptionBar.Exit();
		InOptions = false;
	}
	
	void SwitchMenu(UI_TweenMenu uit)
	{
		StartCoroutine("SwitchMenuSequence", uit);
	}
	
	IEnumerator SwitchMenuSequence(UI_TweenMenu uit)
	{
		// Stops while the current menu is still tweening or is already the target; this check also
		// ends the follow-up call made at the end of this sequence.
		if (currentMenu != null)
		{
			if (currentMenu.tweenInProgress)
			{
				yield break;
			}
			if (currentMenu == uit)
			{
				yield break;
			}
		}

		if(currentMenu != null)
			yield return currentMenu.StartCoroutine("ExitSequence");
		
		// The menu to enter comes from currentSelection, not from uit; a selection not listed here
		// leaves the menu that was just exited to be entered again.
		if (currentSelection == PowerUpsButton)
		{
			currentMenu = PowerUpTween;
		}
		else if (currentSelection == BookButton)
		{
			currentMenu = BookTween;
		}
		else if (currentSelection == OutfitsButton)
		{
			currentMenu = OutfitsMenu;
		}
		else if (currentSelection == MusicButton)
		{
			currentMenu = MusicTween;
		}
		else if (currentSelection == AchivementsButton)
		{
			currentMenu = AchivementsTween;
		}
		else if (currentSelection == SettingsButton)
		{
			currentMenu = SettingsTween;
		}
		
		yield return currentMenu.StartCoroutine("EnterSequence");
		
		
		// Calls SwitchMenu again for the selection as it stands now; if a button was clicked
		// during the tweens, that menu opens next, and otherwise the equality check above ends the
		// chain.
		if (currentSelection == PowerUpsButton)
		{
			SwitchMenu(PowerUpTween);
		}
		else if (currentSelection == BookButton)
		{
			SwitchMenu(BookTween);
		}
		else if (currentSelection == OutfitsButton)
		{
			SwitchMenu(OutfitsMenu);
		}
		else if (currentSelection == MusicButton)
		{
			SwitchMenu(MusicTween);
		}
		else if (currentSelection == AchivementsButton)
		{
			SwitchMenu(AchivementsTween);
		}
		else if (currentSelection == SettingsButton)
		{
			SwitchMenu(SettingsTween);
		}
	}
	
	
	private void OnEnable(){
		UIEventListener.Get(PowerUpsButton.gameObject).onClick += new UIEventListener.VoidDelegate(PowerUpsOnClick);
		UIEventListener.Get(OutfitsButton.gameObject).onClick += new UIEventListener.VoidDelegate(CharacterOnClick);
		UIEventListener.Get(MusicButton.gameObject).onClick += new UIEventListener.VoidDelegate(MusicClick);
		UIEventListener.Get(AchivementsButton.gameObject).onClick += new UIEventListener.VoidDelegate(AchivementsOnClick);
		UIEventListener.Get(BookButton.gameObject).onClick += new UIEventListener.VoidDelegate(BookOnClick);
		UIEventListener.Get(BackButton.gameObject).onClick += new UIEventListener.VoidDelegate(BackOnClick);
		UIEventListener.Get(SettingsButton.gameObject).onClick += new UIEventListener.VoidDelegate(SettingsOnClick);
		UIEventListener.Get(CreditsButton.gameObject).onClick += new UIEventListener.VoidDelegate(CreditsOnClick);
		UIEventListener.Get(CostumeZero.Button.gameObject).onClick += new UIEventListener.VoidDelegate(Costume0onclick);
		UIEventListener.Get(CostumeOne.Button.gameObject).onClick += new UIEventListener.VoidDelegate(Costume1onclick);
		UIEventListener.Get(CostumeTwo.Button.gameObject).onClick += new UIEventListener.VoidDelegate(Costume2onclick);
		
	}
	
	private void OnDisable(){
		// Removing a freshly built delegate works because delegates compare equal by target and
		// method.
		UIEventListener.Get(PowerUpsButton.gameObject).onClick -= new UIEventListener.VoidDelegate(PowerUpsOnClick);
		UIEventListener.Get(OutfitsButton.gameObject).onClick -= new UIEventListener.VoidDelegate(CharacterOnClick);
		UIEventListener.Get(MusicButton.gameObject).onClick -= new UIEventListener.VoidDelegate(MusicClick);
		UIEventListener.Get(AchivementsButton.gameObject).onClick -= new UIEventListener.VoidDelegate(AchivementsOnClick);
		UIEventListener.Get(BookButton.gameObject).onClick -= new UIEventListener.VoidDelegate(BookOnClick);
		UIEventListener.Get(BackButton.gameObject).onClick -= new UIEventListener.VoidDelegate(BackOnClick);
		UIEventListener.Get(SettingsButton.gameObject).onClick -= new UIEventListener.VoidDelegate(SettingsOnClick);
		UIEventListener.Get(CreditsButton.gameObject).onClick -= new UIEventListener.VoidDelegate(CreditsOnClick);
		UIEventListener.Get(CostumeZero.Button.gameObject).onClick -= new UIEventListener.VoidDelegate(Costume0onclick);
		UIEventListener.Get(CostumeOne.Button.gameObject).onClick -= new UIEventListener.VoidDelegate(Costume1onclick);
		UIEventListener.Get(CostumeTwo.Button.gameObject).onClick -= new UIEventListener.VoidDelegate(Costume2onclick);

	}

	/// <summary>
	/// Selects dress 2 without an unlock check, saves it, applies it to the vehicle, plays
	/// CostumeFX and refreshes the frames.
	/// </summary>
	void Costume0onclick(GameObject Button)
	{
		AiGameManager.Instance.dressNum = 2;
		PlayerPrefs.SetInt ("LastDress", 2);
		VehicleController.Instance.ChangeDress(AiGameManager.Instance.dressNum);
		AudioManager.SharedInstance.SoundName(CostumeFX, 0.4f, false, 128);
		SetUpCostumeScreen();
		
		
	}
	
	void Costume1onclick(GameObject Button)
	{
		// UnlockMe is called only when the costume is still locked, and the dress changes only if
		// it returns true; Costume2onclick follows the same rule.
		if (CostumeOne.Unlocked || CostumeOne.UnlockMe())
		{
			AiGameManager.Instance.dressNum = 1;
			PlayerPrefs.SetInt ("LastDress", 1);
			VehicleController.Instance.ChangeDress(AiGameManager.Instance.dressNum);
			AudioManager.SharedInstance.SoundName(CostumeFX, 0.4f, false, 128);
			SetUpCostumeScreen();
		}
		

	}
	
	void Costume2onclick(GameObject Button)
	{
		print("Costume 2 click");
		if(CostumeTwo.Unlocked || CostumeTwo.UnlockMe())
		{
			AiGameManager.Instance.dressNum = 0;
			PlayerPrefs.SetInt ("LastDress", 0);
			VehicleController.Instance.ChangeDress(AiGameManager.Instance.dressNum);
			AudioManager.SharedInstance.SoundName(CostumeFX, 0.4f, false, 128);
			SetUpCostumeScreen();
		}
	}
	
	/// <summary>
	/// Sets the credits flag so that the next BackOnClick returns to the current menu instead of
	/// closing the options.
	/// </summary>
	void CreditsOnClick(GameObject Button)
	{
		credits = true;
		CreditsTween.Enter();
		currentMenu.Exit();
	}
	
	void WebPageOnClick(GameObject Button)
	{

	}
	
	void SettingsOnClick(GameObject Button)
	{
		if (currentSelection != SettingsButton)
		{
			currentSelection = SettingsButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(SettingsTween);
			}
		}
	}
	
	void PowerUpsOnClick (GameObject Button)
	{
		// Clicking the selected button again does nothing; while a tween is running only the
		// selection is recorded, and the closing SwitchMenu call in SwitchMenuSequence opens it
		// later. The other category handlers work the same way.
		if (currentSelection != PowerUpsButton)
		{
			currentSelection = PowerUpsButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(PowerUpTween);
			}
		}	
	}
	void CharacterOnClick (GameObject Button)
	{
		// Refreshes the costume frames and gem count on every click, even when Outfits is already
		// selected.
		SetUpCostumeScreen();
		if (currentSelection != OutfitsButton)
		{
			currentSelection = OutfitsButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(OutfitsMenu);
			}
		}	
	}
	void MusicClick (GameObject Button)
	{
		if (currentSelection != MusicButton)
		{
			currentSelection = MusicButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(MusicTween);
			}
		}	
	}
	void AchivementsOnClick (GameObject Button)
	{
		// Requests top scores on every click, before the selection check.
		UI_ScoreSumit.Instance.GetTopScores();
		if (currentSelection != AchivementsButton)
		{
			currentSelection = AchivementsButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(AchivementsTween);
			}
		}	
	}
	void BookOnClick (GameObject Button)
	{
		if (currentSelection != BookButton)
		{
			currentSelection = BookButton;
			if (!currentMenu.tweenInProgress)
			{
				SwitchMenu(BookTween);
			}
		}	
	}
	public void BackOnClick (GameObject Button)
	{
		if (credits){
			credits = false;
			CreditsTween.Exit();
			currentMenu.Enter();
			StartCoroutine("CreditsReset");
		} 
		else 
		{
			
			CloseOptions();
			UI_Title_Screen_Manager.Instance.OpenMainMenu();  
		}
	}
	
	/// <summary>
	/// Waits one second before moving CreditsPanel back to local position (0, -140, 0).
	/// </summary>
	IEnumerator CreditsReset(){
		yield return new WaitForSeconds(1.0f);
		CreditsPanel.localPosition = new Vector3(0, -140, 0);
	}
	
	public void SetGlobalLeaderBoard()
	{

	}
}
