/*
 * Drives the startup sequence: two splash screens, an optional first-run country picker, then an
 * asynchronous load of the "HorseRun" scene behind a progress label. Update adds up elapsed time
 * and moves from the first splash to the second, then to the loading step, after 3 seconds each; a
 * screen tap does the same after 0.5 seconds. Awake also puts the saved outfit on the character
 * meshes and writes default country preferences when none exist, noting that the picker must be
 * shown. ContinueLoad is a public coroutine that waits for the asset bundle download before it
 * starts the scene load, and Update then reports load progress.
 */
using UnityEngine;
using System.Collections;

public class UI_SplashTransfer : MonoBehaviour
{

    public static UI_SplashTransfer Instance;
    public UILabel LoadText;
    public UI_TweenMenu LoadingScreen;
    public UI_TweenMenu beltevia;
    public UI_TweenMenu Ai;
    public UI_TweenMenu Background;
    public UI_TweenMenu CountrySelectTween;
    public UI_TweenMenu TopScoreTween;
    public UIButton ScreenButton;
    float etime;
    /// <summary>
    /// The first splash is the starting state; belteviaSplash, aiSplash and load are set in that
    /// order as the sequence advances.
    /// </summary>
    bool belteviaSplash = true;
    bool load;
    bool aiSplash;
    AsyncOperation async;

    bool countryPicker;

    public SkinnedMeshRenderer[] aiDressObjects;
    public SkinnedMeshRenderer aiDress1;
    public SkinnedMeshRenderer aiDress2;
    public SkinnedMeshRenderer aiDress3;
    // Use this for initialization

    void OnEnable()
    {
        // The handler is added on enable and removed in both OnDisable and OnDestroy, so a
        // re-enabled object does not get duplicate clicks.
        UIEventListener.Get(ScreenButton.gameObject).onClick += OnButtonClick;
    }
    void OnDisable()
    {
        UnsubscribeEvent();
    }
    void OnDestroy()
    {
        UnsubscribeEvent();
    }
    void UnsubscribeEvent()
    {

        UIEventListener.Get(ScreenButton.gameObject).onClick -= OnButtonClick;
    }
    void Start()
    {
        AudioManager.instance.SoundName("SFX_Run_ambField", 0.3f,true);
    }
    void Awake()
    {
        Instance = this;
        int dress;
        if (PlayerPrefs.HasKey("LastDress"))
        {
            dress = PlayerPrefs.GetInt("LastDress");
        }
        else
        {
            // On first run the outfit is index 2 (the third template). It is saved so that later
            // launches find the key.
            dress = 2;
            PlayerPrefs.SetInt("LastDress", 2);
        }

        ChangeDress(dress);
        if (!PlayerPrefs.HasKey("Country"))
        {
            // Marks a first launch so EnterLoadingScreen opens the country picker instead of
            // logging in. The default values mean later reads of these keys find something.
            countryPicker = true;
            PlayerPrefs.SetString("Country", "Factionless");
            PlayerPrefs.SetString("FlagName", "Factionless");
            PlayerPrefs.SetString("FlagAtlas", "AI_Game_MapScreen");
        }
      
    }
    public void ChangeDress(int dress)
    {
      
        foreach (SkinnedMeshRenderer dressObject in aiDressObjects)
        {
            // Each target renderer copies materials and mesh from one template renderer. An index
            // outside 0 to 2 matches no case and leaves every renderer unchanged.
            switch(dress)
            {
                case (0):
                    dressObject.materials = aiDress1.materials;
                    dressObject.sharedMesh = aiDress1.sharedMesh;
                    break;
                case (1):
                    dressObject.materials = aiDress2.materials;
                    dressObject.sharedMesh = aiDress2.sharedMesh;
                    break;
                case (2):
                    dressObject.materials = aiDress3.materials;
                    dressObject.sharedMesh = aiDress3.sharedMesh;
                    break;
            
            }

        }
    }
   
    void OnButtonClick(GameObject Button)
    {
        // These are two separate checks, but EnterAiSplash resets etime to 0. A single tap
        // therefore cannot also pass the second check and skip the second splash.
        if (belteviaSplash == true && etime > 0.5f)
        {
            EnterAiSplash();
        }
        if (aiSplash == true && etime > 0.5f)
        {
            EnterLoadingScreen();
        }
    }
    // Update is called once per frame
    void Update()
    {
        etime += Time.deltaTime;
        // The same etime reset applies here: after the first splash ends, the second splash gets
        // its own full 3 seconds.
        if (belteviaSplash == true && etime > 3f)
        {
            EnterAiSplash();
        }
        if (aiSplash == true && etime > 3f)
        {
            EnterLoadingScreen();
        }
        // Download progress is shown ahead of load progress. When neither applies, the label keeps
        // its last text.
        if (!AssetBundleDownloader.Instance.done && AssetBundleDownloader.Instance.downloading)
        {
            LoadText.text = "Downloading: " + Mathf.Round(AssetBundleDownloader.Instance.progress * 100) + "%";
        }
        else
        if (load == true)
        {
            // Progress is scaled by 110 and 1 is added. For example, 0.5 gives round(50 + 5 + 1) =
            // 56%, 0.9 gives 100%, and 0 gives 1%.
            LoadText.text = "Loading: " + Mathf.Round(async.progress * 100 + (async.progress * 10)+1) + "%";
        }
    }

    void EnterAiSplash()
    {
        if (beltevia)
        {
            beltevia.Exit();
        }

        if (Ai)
        {
            Ai.Enter();
        }

        etime = 0;
        belteviaSplash = false;
        aiSplash = true;
    }

    void EnterLoadingScreen()
    {
        aiSplash = false;
        Ai.Exit();
        Background.Exit();
        // With the picker flag set, the country and top-score panels open. Otherwise the login
        // call takes over.
        if (countryPicker)
        {
            LoadCountry();
        }
        else
        {
            UI_ScoreSumit.Instance.InitialLogIn();
        }
    }

    public IEnumerator ContinueLoad()
    {
        /// load actual scene
        LoadingScreen.Enter();
        if (!AssetBundleDownloader.Instance.done)
        {
            LoadText.text = "Downloading: " + Mathf.Round(AssetBundleDownloader.Instance.progress * 100) + "%";
        }

        // Yields one frame at a time until the downloader clears its downloading flag. If no
        // download is running, the loop is skipped.
        while (AssetBundleDownloader.Instance.downloading)
        {
            yield return null;
        }
            LoadText.text = "Loading: " + 0 + "%";
            // Starts Unity's legacy async scene load. Once load is true, Update shows its progress
            // every frame.
            async = Application.LoadLevelAsync("HorseRun");
            load = true;
           

    }

    void LoadCountry()
    {
        UI_ScoreSumit.Instance.GetTopScores();
        CountrySelectTween.Enter();
        TopScoreTween.Enter();
    }

    void CloseCountry()
    {
        // The flag is cleared first so that the EnterLoadingScreen call below goes to login
        // instead of reopening the picker.
        countryPicker = false;
        CountrySelectTween.Exit();
        EnterLoadingScreen();
    }
}
