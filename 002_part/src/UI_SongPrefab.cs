/*
 * One row in a song list: it shows a title, keeps its unlocked state in PlayerPrefs under the file
 * name plus "Unlocked", and toggles preview playback on click. SetLabels must run first, because
 * fileName is used for both the prefs key and the comparison with the song that is playing. Update
 * keeps the play symbol in step with what AudioManager reports.
 */
using UnityEngine;

public class UI_SongPrefab : MonoBehaviour {
	public UILabel SongTitle;
	public GameObject Tint;
	public UIButton SongPreview;
	public GameObject PlaySymbol;
	public UIForwardEvents ForwardEvents;
	public bool Downloaded;
	public bool Paused;
	
	string fileName;
	
	public string OnSFX = "SFX_FE_forward01";
	public string OffSFX = "SFX_FE_back03";
	
	/// <summary>
	/// The prefs key is the song's file name, as Song.unlocked uses.
	/// </summary>
	public bool Unlocked {
		get {return (PlayerPrefs.HasKey(fileName + "Unlocked")) && (PlayerPrefs.GetInt(fileName + "Unlocked") == 1);}
		set {if (value) {PlayerPrefs.SetInt(fileName + "Unlocked", 1);} else {PlayerPrefs.SetInt(fileName + "Unlocked", 0);}}
	}
	
	
	void OnEnable(){
		UIEventListener.Get(SongPreview.gameObject).onClick += new UIEventListener.VoidDelegate(OnPreviewClick);
	}
	
	void OnDestroy(){
		unsubscribeEvent();
	}

	/// <summary>
	/// Unsubscribing in both OnDisable and OnDestroy does no harm, because removing a delegate that
	/// is not subscribed has no effect.
	/// </summary>
	void OnDisable(){
		unsubscribeEvent();
	}
	
	void unsubscribeEvent()
	{
		UIEventListener.Get(SongPreview.gameObject).onClick -= new UIEventListener.VoidDelegate(OnPreviewClick);
	}
	
	/// <summary>
	/// If a different song or none is playing, this one starts and the pause flag clears; clicking
	/// while it plays pauses the music, and Paused takes the value PauseMusic returns.
	/// </summary>
	void OnPreviewClick(GameObject Button){
		if (AudioManager.SharedInstance.SongNamePlaying() != fileName)
		{
			MusicManager.Instance.Quickstart(fileName);
			AudioManager.instance.SoundName(OnSFX, 0.4f, false, 128);
			MusicManager.Instance.Paused = false;
		} else {
			
			Paused = AudioManager.instance.PauseMusic();
			MusicManager.Instance.Paused = true;
			
			AudioManager.instance.SoundName(OffSFX, 0.4f, false, 128);
		}
	}
	
	public void OnDownloadClick(){
	}
	
	
	
	public void SetLabels(string name, string displayName, string artist, bool active, bool unlock)
	{
		SongTitle.text = displayName;
		fileName = name;
		Unlocked = unlock;
		ForwardEvents.target = UI_InGameOptionsMenu.Instance.ForwardEvents;
		// An unlocked row loses its tint object for good.
		if (Unlocked)
		{
			Destroy(Tint);
		}
	}
	
	public void NotifyManager(){
	}
	
	void Update(){
		// Clears Paused once another song is playing, so coming back to this song shows the symbol
		// again.
		if (Paused && AudioManager.SharedInstance.SongNamePlaying() != fileName)
		{
			Paused = false;
		}
		
		if (AudioManager.SharedInstance.SongNamePlaying() == fileName && !Paused)
		{
			PlaySymbol.SetActive(true);
		} else {
			PlaySymbol.SetActive(false);
		}
	}
}
