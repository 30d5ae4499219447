/*
 * Drives the in-game NGUI interface. OnEnable wires button clicks to handlers, OnDisable removes
 * them, and panels are switched by calling Enter and Exit on UI_TweenMenu objects. Pausing saves
 * Time.timeScale in oldTimeScale and sets it to zero; resume, replay and the loading sequence
 * restore it. Replay and home reset AiGameManager state, then LoadingScreenSequence waits out any
 * asset bundle download and loads the scene asynchronously while Update reports progress. EndGame
 * fills the end screen and sets hasDied; OnHomeClick then opens the rewards panel, and after a 1.5
 * second delay Update counts the score up on RewardScore.
 */
using UnityEngine;
using System.Collections;

public class UI_IngameManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake so other scripts reach the active manager; a later instance overwrites it.
	/// </summary>
	public static UI_IngameManager Instance;
		// Labels
	public UILabel ScoreLabel;
	public UILabel GemsLabel;
	public UILabel CoinsLabel;
	public UILabel ReviveLabel;
	public UILabel DistanceLabel;
	public UILabel EndScreenDistance;
	public UILabel EndScreenScore;
	public UILabel RewardScore;
	public UILabel LoadingText;
	
	public UILabel ScoreMutiplier;
	public UILabel GemMutiplier;

	// Sprite
	public UISprite EndCoinSprite;
	public UISprite RunSprite;
	public UISprite RunSpriteBox;
	public UISprite RunSpriteTint;
	public UISprite FlagSprite;
	public UISprite EndFlagSprite;

		// Buttons
	public UIButton PauseButton;
	public UIButton ResumeButton;
	public UIButton ReplayButton;
	public UIButton HomeButton;
	public UIButton ReviveButton;
	public UIButton EndHomeButton;
	public UIButton CheatButton;
	public UIButton ShareButtonFacebook;
	public UIButton ShareButtonTwitter;
	public UIButton ShareButtonInstagram;
	// UI tween
	public UI_TweenMenu InGameUITween;
	public UI_TweenMenu PauseMenuTween;
	public UI_TweenMenu EndScreenTween;
	public UI_TweenMenu RewardsTween;
	public UI_TweenMenu GemCointTween;
	public UI_TweenMenu EmailTween;
	public UI_TweenMenu LoadingTween;
	public UI_TweenMenu CheckPointTween;
	public UI_TweenMenu ScoreMultiTween;
	public UI_TweenMenu GemMultiTween;
	public UI_TweenMenu FlyFadeTween;
	public UI_TweenMenu TutorialLR;
	public UI_TweenMenu TutorialUD;
	public UI_TweenMenu AdTween;
	public UI_TweenMenu InstagramErrorTween;
	public string TitleMenu;
	public string ReplayLevel;
	public Transform HomeButtonGameobject;
	public UITable RewardsScoreTable;
	
	/// <summary>
	/// Set by EndGame; until then OnHomeClick returns immediately.
	/// </summary>
	private bool hasDied;
	/// <summary>
	/// Lets the email prompt interrupt OnHomeClick once: the first call shows it and returns, the
	/// next call proceeds and clears the flag.
	/// </summary>
	private bool emailOnce;
	
	// For changing the AI model
	public SkinnedMeshRenderer[] aiDressObjects;
	public SkinnedMeshRenderer aiDress1;
	public SkinnedMeshRenderer aiDress2;
	public SkinnedMeshRenderer aiDress3;
	
	public UITexture LoadingAnimatedTexture;
	public string CountUpSound;
	/// <summary>
	/// Saved by OnPauseClick; restored by resume, replay and the loading sequence.
	/// </summary>
	private float oldTimeScale = 1f;
	/// <summary>
	/// Set by EndCountUp so the next Update jumps straight to the final total.
	/// </summary>
	private bool endCountUP;
	/// <summary>
	/// 0 means no share pending, 1 Facebook, 2 Twitter, 3 Instagram; read and cleared by
	/// SuccessfulShare.
	/// </summary>
	private int shareNum;
	/// <summary>
	/// True from the start of the async scene load until Update sees it finish.
	/// </summary>
	private bool load;
	private bool countUpPoints;
	/// <summary>
	/// Value currently shown during the count-up; totalPoints is its target and powerOfTen the next
	/// table-reposition threshold.
	/// </summary>
	private int tempPoints;
	private int totalPoints;
	private int powerOfTen;
	/// <summary>
	/// Null until LoadingScreenSequence starts the scene load.
	/// </summary>
	private AsyncOperation async;
	
	public GameObject renderTexture;
	
	public GameObject[] Unload;
	
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		// Dismisses the loading overlay if it is still entered when this component starts.
		if(LoadingTween.entered)
			LoadingTween.Exit();
	}
	void OnEnable () {
		// Each subscription here is undone in OnDisable; keep the two lists matched or a
		// re-enabled object fires handlers twice. The Instagram button only opens the error panel
		// via InstagramCheck.
		UIEventListener.Get(PauseButton.gameObject).onClick += OnPauseClick;
		UIEventListener.Get(ResumeButton.gameObject).onClick += OnResumeClick;
		UIEventListener.Get(ReplayButton.gameObject).onClick += OnReplayClick;
		UIEventListener.Get(HomeButton.gameObject).onClick += ReturnToHome;
		UIEventListener.Get(EndHomeButton.gameObject).onClick += OnHomeClick;
		UIEventListener.Get(ShareButtonFacebook.gameObject).onClick += OnShareClickF;
		UIEventListener.Get(ShareButtonTwitter.gameObject).onClick += OnShareClickT;
		UIEventListener.Get(ShareButtonInstagram.gameObject).onClick += InstagramCheck;
		UIEventListener.Get(ReviveButton.gameObject).onClick += OnReviveClick;
		UIEventListener.Get(CheatButton.gameObject).onClick += OnCheatClick;
	}
	void OnDisable () {
		UIEventListener.Get(PauseButton.gameObject).onClick -= OnPauseClick;
		UIEventListener.Get(ResumeButton.gameObject).onClick -= OnResumeClick;
		UIEventListener.Get(ReplayButton.gameObject).onClick -= OnReplayClick;
		UIEventListener.Get(HomeButton.gameObject).onClick -= ReturnToHome;
		UIEventListener.Get(EndHomeButton.gameObject).onClick -= OnHomeClick;
		UIEventListener.Get(ShareButtonFacebook.gameObject).onClick -= OnShareClickF;
		UIEventListener.Get(ShareButtonTwitter.gameObject).onClick -= OnShareClickT;
		UIEventListener.Get(ShareButtonInstagram.gameObject).onClick -= InstagramCheck;
		UIEventListener.Get(ReviveButton.gameObject).onClick -= OnReviveClick;
		UIEventListener.Get(CheatButton.gameObject).onClick -= OnCheatClick;
		
	}
	void OnCheatClick(GameObject Button){
		// Adds 50 coins, saves the count under the "Coins" key and refreshes the labels.
		ItemManager.Instance.CoinCount += 50;
		PlayerPrefs.SetInt("Coins",ItemManager.Instance.CoinCount);
		UpdateLabels();
	}
	void OnPauseClick(GameObject Button){
		AiGameManager.Instance.Clean(0.0f,true);
		AiGameManager.Instance.SetPause(false);
		AudioManager.instance.Pause(true);
		// The current scale must be saved before it is zeroed, otherwise resume would restore 0
		// and the game would stay frozen.
		oldTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		InGameUITween.Exit();
		PauseMenuTween.Enter();
	}
	void OnResumeClick(GameObject Button){
		// Reverses OnPauseClick: scale, audio and panels back, and SetPause receives true where
		// pause passed false.
		Time.timeScale = oldTimeScale;
		AudioManager.instance.Pause(false);
		PauseMenuTween.Exit();
		InGameUITween.Enter();
		AiGameManager.Instance.SetPause(true);

	}
	void OnReplayClick(GameObject Button){
		AiGameManager.Instance.Clean(0.0f,true);
		
		if(renderTexture != null)
			renderTexture.SetActive(true);
		
		EndScreenTween.Exit();
		AiGameManager.Instance.ResetRoll();
		AiGameManager.Instance.ResetGameManager(true, 0);
		// Restores the speed saved at pause; if the game was never paused, that is normal speed.
		Time.timeScale = oldTimeScale;
		
		// Replay marks the checkpoint as used; ReturnToHome sets it to false.
		AiGameManager.Instance.CheckpointUsed = true;


		LoadingScreen("HorseRun", true);
	}
	public void AndroidBack(){
		// If the pause menu has exited, back pauses the game; otherwise it returns home.
		if(PauseMenuTween.exited){
			OnPauseClick(gameObject);
		}else{
			ReturnToHome(gameObject);
		}
	}
	/// <summary>
	/// Delay before Update starts the score count-up.
	/// </summary>
	IEnumerator countUpDeley (){
		yield return new WaitForSeconds(1.5f);
		countUpPoints = true;
	}
	public void StartTutorial () {
		StartCoroutine("StartTutorialSeq");
	}
	/// <summary>
	/// Shows the left/right tutorial for 5 s, waits 0.5 s, then the up/down one for 5 s.
	/// </summary>
	IEnumerator StartTutorialSeq () {
		TutorialLR.Enter();
		yield return new WaitForSeconds(5f);
		TutorialLR.Exit();
		yield return new WaitForSeconds(.5f);
		TutorialUD.Enter();
		yield return new WaitForSeconds(5f);
		TutorialUD.Exit();
	}
	public void OnShareClickF(GameObject Button){
		// The target is stored before the check so SuccessfulShare later knows which network to
		// use.
		shareNum = 1;
		UI_WWWCheck.Instance.StartCheck(this);
	}
	public void OnShareClickT(GameObject Button){
		shareNum = 2;
		UI_WWWCheck.Instance.StartCheck(this);
	}
	public void InstagramCheck(GameObject Button){
		InstagramErrorTween.Enter();
	}
	public void OnShareClickI(GameObject Button){
		shareNum = 3;
		UI_WWWCheck.Instance.StartCheck(this);
	}
	
	public void SuccessfulShare () {
		// With 0 nothing is pending and the method returns early; any other value is cleared
		// afterwards, so a repeated call without a new click does nothing.
		switch (shareNum) {
		case 1 :
			SocialHandler.instance.StartCoroutine("ShareToFacebook");
			break;
		case 2 :
			SocialHandler.instance.ShareToTwitter();
			break;
		case 3 :
			SocialHandler.instance.ShareToInstagram();
			break;
		case 0 :
			return;
		}
		shareNum = 0;
	}
	public void OnHomeClick(GameObject Button){
		// Ignored until EndGame has run.
		if(!hasDied) return;
		AiGameManager.Instance.Clean(0.0f,true);
		EndScreenTween.Exit();
		InGameUITween.Exit();
		GemCointTween.Exit();
		// With no "EmailReward" key, the first press shows the email panel and stops; EmailClick
		// calls back in with emailOnce true, which lets it continue.
		if(!PlayerPrefs.HasKey("EmailReward") && !emailOnce){
			EmailTween.Enter();
			emailOnce = true;
			return;
		}else{
			emailOnce = false;
		}
		// Count-up setup: start at 0, first reposition threshold 100, target the floored score.
		tempPoints = 0;
		powerOfTen = 100;
		totalPoints = Mathf.FloorToInt(ScoreManager.Instance.score);
		FlagSprite.spriteName = PlayerPrefs.GetString("FlagName");
		UI_ScoreSumit.Instance.GetTopScores();
		RewardsTween.Enter();
		
		// Score and distance are truncated to int for the high-score check before the score is
		// submitted.
		UI_HighscoreManager.Instance.CheckNewHighScore((int)ScoreManager.Instance.score, (int)Distance.Instance.count);
		UI_ScoreSumit.Instance.SubmitScore();
		StartCoroutine("countUpDeley");
		
	}
	public void ReturnToHome(GameObject Button){
		// If flying, the player is grounded before the game manager is reset.
		if(AiGameManager.Instance.flying)
			AiGameManager.Instance.PrepareToGround(false);
		PauseMenuTween.Exit();

		if(renderTexture != null)
			renderTexture.SetActive(true);

		AiGameManager.Instance.ResetRoll();
		// Home resets with false where replay passes true.
		AiGameManager.Instance.ResetGameManager(false,0);
		AiGameManager.Instance.CheckpointUsed = false;

		// Restarts an incomplete asset bundle download; LoadingScreenSequence then waits while it
		// runs.
		if(!AssetBundleDownloader.Instance.done)
			AssetBundleDownloader.Instance.CheckAndDownloadAgain();

		LoadingScreen("HorseRun", true);
	}
	void OnReviveClick(GameObject Button){
		// On success refreshes counts, resets the vehicle path and swaps the end screen for the
		// HUD; on failure nothing changes.
		if( ItemManager.Instance.ReviveCheck()){
			UpdateLabels();
			VehicleController.Instance.PathReset();
			EndScreenTween.Exit();
			InGameUITween.Enter();
		}
	}
	/// <summary>
	/// Same reset and load as OnReplayClick, but without Clean or restoring the time scale.
	/// </summary>
	void OnPlayAgainClick (GameObject Button){
		EndScreenTween.Exit();

		if(renderTexture != null)
			renderTexture.SetActive(true);

		AiGameManager.Instance.ResetRoll();
		AiGameManager.Instance.ResetGameManager(true, 0);
		AiGameManager.Instance.CheckpointUsed = true;

		LoadingScreen("HorseRun", true);
	}
	public void UpdateLabels(){
		// Gems are floored before formatting; "n0" adds group separators and no decimals, so
		// 12345.7 shows as 12,345 in en-US.
		GemsLabel.text = Mathf.Floor(ItemManager.Instance.GemCount).ToString("n0");
		CoinsLabel.text = (ItemManager.Instance.CoinCount).ToString("n0");
	}

	/// <summary>
	/// Chooses one of three end-screen layouts: a free revive while lives remain, a coin revive
	/// when at least 5 coins are held, otherwise no revive box and a larger, recentred home button.
	/// </summary>
	public void EndGame() {
		RunSpriteBox.enabled = true; 
		RunSpriteTint.enabled = true; 

		if(AiGameManager.Instance.lives > 0) {
			EndCoinSprite.enabled = false;
			ReviveLabel.enabled = false;
			RunSprite.spriteName = "Ai_revive";
		}
		else if(ItemManager.Instance.CoinCount >= 5) {
			EndCoinSprite.enabled = true;
			ReviveLabel.enabled = true;
			RunSprite.spriteName = "Horse_revive";
		}
		else {
			RunSprite.spriteName = null;
			EndCoinSprite.enabled = false;
			ReviveLabel.enabled = false;
			RunSpriteBox.enabled = false; 
			RunSpriteTint.enabled = false; 
			HomeButtonGameobject.localPosition = new Vector3(0f, -65f, -170f);
			HomeButtonGameobject.localScale = new Vector3(2f, 2f, 2f);
			
		}
		
		ScoreLabel.text = ScoreManager.Instance.score.ToString("n0");
		EndScreenDistance.text = Mathf.FloorToInt(Distance.Instance.count) + " M";
		EndFlagSprite.spriteName = PlayerPrefs.GetString("FlagName");
		
		InGameUITween.Exit();
		TutorialLR.Exit();
		TutorialUD.Exit();
		
		// If the game ended while paused, resuming first restores the time scale and audio and
		// closes the pause panel.
		if(Time.timeScale == 0.0f)
			OnResumeClick(gameObject);
		
		EndScreenTween.Enter();
		// Enables OnHomeClick.
		hasDied = true;

		
		EndScreenScore.text = ScoreManager.Instance.score.ToString("n0");
	}
	public void OpenInstagramError(){
		InstagramErrorTween.Enter();
	}
	public void CloseInstagramError () {
		InstagramErrorTween.Exit();
	}
	
	/// <summary>
	/// Hides renderTexture after every scene load; replay and home turn it back on before loading.
	/// </summary>
	void OnLevelWasLoaded(int level){
		if(renderTexture != null)
			renderTexture.SetActive(false);
	}
	void Update() {
		// While a download runs, its percentage is shown; otherwise, during a scene load, the load
		// percentage.
		if(!AssetBundleDownloader.Instance.done && AssetBundleDownloader.Instance.downloading){
			// Once the download reports 100% and the scene load has started, its progress is shown
			// instead.
			if(Mathf.Round(AssetBundleDownloader.Instance.progress * 100) == 100 && async != null)
				LoadingText.text = "Loading: " + Mathf.Round(async.progress * 100) + "%";
			else
				LoadingText.text = "Downloading: " + Mathf.Round(AssetBundleDownloader.Instance.progress * 100) + "%";
		}else if(load){
			// load is set only after async is assigned, so async is present here.
			if(async.isDone){
				LoadingText.text = "Loading: 100%";
				load = false;
			}
			else
				LoadingText.text = "Loading: " + Mathf.Round(async.progress * 100) + "%";
		}
		
		// Check if item multiplier is active
		if(ItemManager.Instance.gemMultiplier != 1.0f && GemMultiTween) {
			GemMultiTween.gameObject.SetActive(true);
			GemMultiTween.Enter();
			GemMutiplier.text = "X" + ItemManager.Instance.gemMultiplier;
			
			if(ItemManager.Instance.gemBlinkStart && GemMultiTween.entered)
				GemMultiTween.Exit();
		} else if(GemMultiTween)
			GemMultiTween.gameObject.SetActive(false);
		
		
		// Same pattern as the gem badge, driven by the score multiplier.
		if(ScoreManager.Instance.currentMutiplier != 1 && ScoreMultiTween) {
			ScoreMultiTween.gameObject.SetActive(true);
			ScoreMultiTween.Enter();
			ScoreMutiplier.text = "X" + ScoreManager.Instance.currentMutiplier;
			
			if(ItemManager.Instance.scoreBlinkStart && ScoreMultiTween.entered)
				ScoreMultiTween.Exit();
		} else if(ScoreMultiTween)
			ScoreMultiTween.gameObject.SetActive(false);
		
		// Points count logic
		// For each ten the powerOfTen is updated making the numbers scale
		if(countUpPoints){
			// Adds 131 per frame, never past the total, and stops once within 10 of it; the final
			// label always shows the exact totalPoints. For example, a total of 400 shows 131, 262,
			// 393, then 400.
			if(!endCountUP && tempPoints + 10 < totalPoints){
				tempPoints = Mathf.Min(tempPoints + 131, totalPoints);
				
				RewardScore.text = tempPoints.ToString("n0");
				AudioManager.instance.SoundName(CountUpSound, 1.0f, false, 200);
				
				// Integer division: with threshold 100 the table first repositions at 262 (262/100
				// = 2), the threshold becomes 1000, and the next reposition comes at 2000 or more.
				if(tempPoints / powerOfTen > 1)
				{
					RewardsScoreTable.Reposition();
					powerOfTen *= 10;
				}
			}
			else
			{
				// Finishing branch: stops counting, clears the skip flag and shows the exact
				// total.
				countUpPoints = false;
				endCountUP = false;
				RewardScore.text = totalPoints.ToString("n0");
			}
		}
	}
	public void EndCountUp () {
		// Has effect only while a count-up is running.
		if(countUpPoints)
			endCountUP = true;
	}
	public void LoadingScreen (string LevelName, bool showGirl = true) {
		// With showGirl false, the animated texture is destroyed, not hidden, so later loads on
		// this object lack it.
		if(!showGirl && LoadingAnimatedTexture)
			Destroy(LoadingAnimatedTexture.gameObject);
		
		StartCoroutine("LoadingScreenSequence",LevelName);
	}
	public void ChangeDress (int dress) {
		
		// set all skins to the one the player selected
		for(int i = 0; i < aiDressObjects.Length; i++) {
			// Only dress values 0 to 2 change anything; other values leave every object as it is.
			switch (dress) {
			case 0:
				aiDressObjects[i].materials = aiDress1.materials;
				aiDressObjects[i].sharedMesh = aiDress1.sharedMesh;
			break;
			case 1:
				aiDressObjects[i].materials = aiDress2.materials;
				aiDressObjects[i].sharedMesh = aiDress2.sharedMesh;
			break;
			case 2:
				aiDressObjects[i].materials = aiDress3.materials;
				aiDressObjects[i].sharedMesh = aiDress3.sharedMesh;
			break;
			}
		}
	}
	IEnumerator LoadingScreenSequence (string LevelName) {
		LoadingTween.Enter();
		
		// WaitForSeconds uses scaled time and would never finish at scale 0, so the scale is
		// restored before waiting.
		if(Time.timeScale == 0.0f)
			Time.timeScale = oldTimeScale;
		
		// Gives the overlay time to cover the screen before art is destroyed.
		yield return new WaitForSeconds(.6f);

		UnloadArt();

		LoadingText.text = string.Empty;


		// Update shows the download percentage meanwhile.
		while(AssetBundleDownloader.Instance.downloading){
			yield return null;
		}

		LoadingText.text = "Loading: " + 0 + "%";
		// load is set with async so that Update tracks this load's progress.
		load = true;
		async = Application.LoadLevelAsync(LevelName);
		yield return async;
	}

	void UnloadArt()
	{
		// Unload resources
		foreach(GameObject target in Unload){
			// Skips entries that are null or already destroyed.
			if(target)
				Destroy(target);
		}
	}
	void ActivateScene () {
		// Lets an async load proceed to scene activation.
		async.allowSceneActivation = true;
	}
	public void Checkpoint () {
		StartCoroutine(CheckpointSequence());
	}
	/// <summary>
	/// Ten seconds after the call, shows the checkpoint panel, plays a sound and awards one coin,
	/// then hides the panel 2.5 s later.
	/// </summary>
	IEnumerator CheckpointSequence () {
		yield return new WaitForSeconds(10.0f);
		CheckPointTween.Enter();
		AudioManager.instance.SoundName("SFX_Run_StartFF_01",0.4f,false,128);
		ItemManager.Instance.CoinCount ++;
		UpdateLabels();
		yield return new WaitForSeconds(2.5f);
		CheckPointTween.Exit();
	}
	public void EmailClick () {
		// Closes the email panel and reruns OnHomeClick, which now continues to the rewards
		// because emailOnce is already set.
		EmailTween.Exit();
		OnHomeClick(gameObject);
	}
}
