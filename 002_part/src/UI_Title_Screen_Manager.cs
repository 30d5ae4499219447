/*
 * Runs the title screen and its transitions into gameplay. Start chooses between showing the title
 * menu and resuming straight into a replay, based on flags held by the game manager; with no game
 * manager it only shows the title. The start button begins play directly when the saved checkpoint
 * is 0 and opens the checkpoint map otherwise. StartPlaySequence fades the menus, waits half a
 * second, unpauses the camera, path follower and distance tracker, starts the game and then
 * destroys the objects listed in Unload. Button handlers are attached in OnEnable and removed in
 * OnDisable, and coroutines named by string run the tween menus' enter and exit sequences.
 */
using UnityEngine;
using System.Collections;

public class UI_Title_Screen_Manager : MonoBehaviour {

    public UIButton HorseStartButton;
	public UIButton MenuButton;
	public UIButton MapBack;
    public UIButton CheckpointsButton;
	public string HorseLevel;
	public string HorseStartRunning;
    public UI_TweenMenu TitleScreenTween;
    public UI_TweenMenu MapScreenTween;
    public UI_TweenMenu InGameTween;
    public UI_TweenMenu CurrencyTween;
	public static UI_Title_Screen_Manager Instance;
	public VehicleCameraFollow MotionCamera;
	public FollowMotionPath FMP;
    public UITable Soundtable;

    public GameObject[] Unload;
	void Awake(){
		Instance = this;
	}
	
	void Start () {
       // Every later step uses the game manager's instance, so without it only the title is shown.
       if (AiGameManager.Instance == null)
       {
           TitleScreenTween.Enter();
           return;
       }
       MusicManager.Instance.GetSongTable();
        // If the replay flag is set, the menu is skipped: Replay resumes play and clears the flag.
        if (AiGameManager.Instance.ReplayGame == true)
        {
           
            Replay();
            TitleScreenTween.Exit();
        }
        else
        {
            AiGameManager.Instance.AdBanner.SendMessage("Off",SendMessageOptions.DontRequireReceiver);
            TitleScreenTween.Enter();
        
        }
        // Menu music plays only when the distance counter is below 10 and no checkpoint was used.
        // Otherwise the current music is left alone.
        if (Distance.Instance.count < 10 && !AiGameManager.Instance.CheckpointUsed)
        {
            MusicManager.Instance.PlayMenuMusic();
        }

	}
    void OnEnable()
    {
        UIEventListener.Get(HorseStartButton.gameObject).onClick += HorseStartClicked;
        UIEventListener.Get(MenuButton.gameObject).onClick += MenuClicked;
        UIEventListener.Get(CheckpointsButton.gameObject).onClick += CheckpointClick;
        UIEventListener.Get(MapBack.gameObject).onClick += MapBackClicked;
    }
    void OnDisable()
    {
         UIEventListener.Get(HorseStartButton.gameObject).onClick -= HorseStartClicked;
        UIEventListener.Get(MenuButton.gameObject).onClick -= MenuClicked;
        UIEventListener.Get(CheckpointsButton.gameObject).onClick -= CheckpointClick;
        UIEventListener.Get(MapBack.gameObject).onClick -= MapBackClicked;
    }

    public void OpenMainMenu()
    {
        AiGameManager.Instance.AdBanner.SendMessage("Off");
        TitleScreenTween.Enter();
    }

    void CheckpointClick(GameObject Button)
    {
        print("Unlock Checkpoints");
        // Any non-zero checkpoint value makes the start button open the map instead of starting
        // play.
        PlayerPrefs.SetInt("Checkpoint", 14);
    }

    void MapBackClicked(GameObject Button)
    {
        // Both coroutines start in the same frame, so the map exit and the title entry run at the
        // same time, not one after the other.
        StartCoroutine("SwitchMenuSequenceExit",MapScreenTween);
        StartCoroutine("SwitchMenuSequenceEnter",TitleScreenTween);
    }

    void MenuClicked(GameObject Button)
    {
        StartCoroutine("TitleScreenFadeOut");

        UI_InGameOptionsMenu.Instance.OpenOptions();
        
    }

	
	void HorseStartClicked(GameObject Button)
    {
        // check to see if this is the first time playing
        if (PlayerPrefs.GetInt("Checkpoint") == 0)
        {
            StartPlay();
        }
        else
        {

            // GetComponentsInChildren covers this object and its active descendants, so every
            // active checkpoint widget is recoloured before the map opens.
            foreach (Transform trans in this.gameObject.GetComponentsInChildren<Transform>())
            {
                if (trans.GetComponent<UI_Checkpoint>())
                {
                    trans.GetComponent<UI_Checkpoint>().SetUpCheckpointColors();
                }
            }
            MapScreenTween.Enter(); 
            CurrencyTween.Enter();
            TitleScreenTween.Exit();
        }
	}
    IEnumerator SwitchMenuSequenceEnter(UI_TweenMenu uit)
    {
        // Yielding on a coroutine started on the tween menu means this wrapper finishes only when
        // that sequence does.
        yield return uit.StartCoroutine("EnterSequence");
    }

    IEnumerator SwitchMenuSequenceExit(UI_TweenMenu uit)
    {
        yield return uit.StartCoroutine("ExitSequence");
    }

    IEnumerator TitleScreenFadeOut()
    {
        yield return TitleScreenTween.StartCoroutine("ExitSequence");
    }

	public void PlayAgain(){
		MotionCamera.Unpause();
		FMP.Unpause();
		Distance.Instance.Unpause();
	}

    public void Replay(){
        InGameTween.Enter();
        UI_IngameManager.Instance.UpdateLabels();
        MotionCamera.Unpause();
        FMP.Unpause();
        Distance.Instance.Unpause();
        AiGameManager.Instance.AdBanner.SendMessage("On");
        AiGameManager.Instance.StartGame();
        AiGameManager.Instance.ReplayGame = false;
        TrackManager.SharedInstance.SongSwitcher(TrackManager.SharedInstance.currentArtNum);
        // Clears any carried-over ground distance once the replay has started.
        if (AiGameManager.Instance.transferDistGround != 0)
        {
            AiGameManager.Instance.transferDistGround = 0;
        }
    }

	

   
    public void StartPlay()
    {
        StartCoroutine("StartPlaySequence");
        
    }

    
    IEnumerator StartPlaySequence()
    {
        StartCoroutine("TitleScreenFadeOut");
        MapScreenTween.Exit(); 
        InGameTween.Enter();
        UI_IngameManager.Instance.UpdateLabels();

        // The half-second wait lets the menu tweens play before the camera, path follower and
        // distance tracker unpause.
        yield return new WaitForSeconds(.5f);
        MotionCamera.Unpause();
        FMP.Unpause();
        Distance.Instance.Unpause();
        AiGameManager.Instance.StartGame();
        if (!AiGameManager.Instance.CheckpointUsed)
        {
            MusicManager.Instance.Quickstart("FREE_AT_LAST_NORMAL");
        }
        // The key is written before the tutorial starts, so the tutorial runs only on the first
        // start that finds the key absent.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            PlayerPrefs.SetString("Tutorial", "Has Seen");
            UI_IngameManager.Instance.StartTutorial();
        }
        else
        {
            print(PlayerPrefs.GetString("Tutorial"));
        
        }
        // These objects are destroyed only after the game has started; Unity carries out Destroy
        // at the end of the frame.
        foreach (GameObject go in Unload)
        {
            Destroy(go);
        
        }
    }

   
}
