/*
 * Song holds a track's data and stores its unlock state in PlayerPrefs under its Name plus
 * "Unlocked". MusicManager is a singleton that survives scene loads. It builds one UI row per song
 * (menu, flight and each playlist entry) under a UITable and restores each playlist entry's active
 * flag from "SongActive" plus its index. It starts music directly or crossfades through
 * AudioManager depending on the run's Distance count and checkpoint use. UnlockSong both plays a
 * song and marks it unlocked, and AmIPlaying reports the last playlist song recorded.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Song
{  
    public string Name;//Name of clip
	public string DisplayName; //Name for the ui
    public string Artist;//ID for UI
    public bool Active; //Is it active in the playlist?
	public UI_SongPrefab _ref;
	bool _mUnlocked;

    public bool unlockedByDefault;
 
    /// <summary>
    /// Songs unlocked by default always read true; other songs need a stored 1, and a missing key
    /// reads false.
    /// </summary>
    public bool unlocked
    {
        get
        {
            if (unlockedByDefault)
            {
                return unlockedByDefault;
            }

            if (PlayerPrefs.HasKey(Name + "Unlocked"))
            {
                return PlayerPrefs.GetInt(Name + "Unlocked") == 1;
            }

            return false;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(Name + "Unlocked", 1);
            else
                PlayerPrefs.SetInt(Name + "Unlocked", 0);
        }
    }
   

}

public class MusicManager : MonoBehaviour
{
    //Singleton
    public static MusicManager Instance;

	public Song MenuMusic;
	public Song[] Playlist; //The songs available to the playlist
    public Song Craneflight;
   public string rootName;
    private UI_SongPrefab[] _ref;

    public UITable SongTable;
    public UI_SongPrefab SongPrefab;

	private Song currentSongPlaying;      //For UI SONG ID
	private Song forceNextsong;
	bool suspended  = false;
    public bool Playlistmode = false; //Am I in the playlist?
    public bool inPlaylist = false; //Am I playing?

    public bool Paused = false;

    /// <summary>
    /// The first instance wins; later copies destroy their whole GameObject.
    /// </summary>
    void Awake()
    {
        //If singleton is already set
        if (Instance)
        {
            //Destroy us this is a duplicate
            GameObject.Destroy(this.gameObject);
            return;
        }
        //We are the instance now
        Instance = this;

        GameObject.DontDestroyOnLoad(this.gameObject);

    }

    public void GetSongTable()
    {
        // Falls back to the title screen's table, so that screen must exist if none was assigned.
        if (SongTable == null)
            SongTable = UI_Title_Screen_Manager.Instance.Soundtable;
     
   

        //Fill in song UI 
        //Menu
        MenuMusic._ref = Instantiate(SongPrefab) as UI_SongPrefab;
        MenuMusic._ref.gameObject.transform.parent = SongTable.transform;
        MenuMusic._ref.gameObject.name = "Menu_SongData";
        MenuMusic._ref.SetLabels(MenuMusic.Name, MenuMusic.DisplayName, MenuMusic.Artist, MenuMusic.Active, MenuMusic.unlocked);
        MenuMusic._ref.gameObject.transform.localScale = Vector3.one;
        MenuMusic._ref.gameObject.transform.localPosition = Vector3.zero;

        //FlightSong
        Craneflight._ref = Instantiate(SongPrefab) as UI_SongPrefab;
        Craneflight._ref.gameObject.transform.parent = SongTable.transform;
        Craneflight._ref.gameObject.name = "Flight_SongData";
        Craneflight._ref.SetLabels(Craneflight.Name, Craneflight.DisplayName, Craneflight.Artist, Craneflight.Active, Craneflight.unlocked);
        Craneflight._ref.gameObject.transform.localScale = Vector3.one;
        Craneflight._ref.gameObject.transform.localPosition = Vector3.zero;

        //Playlist
                for (int i = 0; i < Playlist.Length; i++) //Sets the songs out the container. UI display for song settings.
        {
            // Songs with a null Name or Artist skip the restore and keep the Active value set on
            // them.
            if (Playlist[i].Name != null && Playlist[i].Artist != null)
            {
                //Initialize active track in phone.
                if (PlayerPrefs.HasKey("SongActive" + i))
                {
                    // The key uses the array index, so reordering Playlist moves saved flags onto
                    // other songs.
                    Playlist[i].Active = (PlayerPrefs.GetInt("SongActive" + i) == 1);
                }
                else
                {
                    PlayerPrefs.SetInt("SongActive" + i, 1);
                    Playlist[i].Active = true;
                }
            }

            //Step 2: Check to see if someone can still stuff in the UIPREFAB
            if (Playlist[i]._ref == null && lookForObject(i) == false)
            {
                Playlist[i]._ref = Instantiate(SongPrefab) as UI_SongPrefab;
            }
            //Step 2:Build UI
            Playlist[i]._ref.gameObject.transform.parent = SongTable.transform;
            // This name is what lookForObject and SetSongActive match on.
            Playlist[i]._ref.gameObject.name = i + "_SongData";
            Playlist[i]._ref.SetLabels(Playlist[i].Name,Playlist[i].DisplayName, Playlist[i].Artist, Playlist[i].Active, Playlist[i].unlocked);
            Playlist[i]._ref.gameObject.transform.localScale = Vector3.one;
            Playlist[i]._ref.gameObject.transform.localPosition = Vector3.zero;
			
        }
		
        //update everything.

        SongTable.Reposition();
         
    }

    /// <summary>
    /// Besides the result, a match stores the found row in Playlist[temp]._ref.
    /// </summary>
    private bool lookForObject(int temp)
    {
        UI_SongPrefab[] tempSong = SongTable.GetComponentsInChildren<UI_SongPrefab>();
        foreach (UI_SongPrefab t in tempSong)
        {
            if (t.gameObject.name == temp + "_SongData")
            {
                Playlist[temp]._ref = t;
				return true;
            }  
        }
		return false;
    }
	
    
  IEnumerator Crossfade(string songName)
	{
        // Early in a run without a checkpoint (count below 50) the coroutine ends without touching
        // the music.
        if (Distance.Instance.count < 50 && !AiGameManager.Instance.CheckpointUsed)
            yield break;

		//CrossFade Song
		AudioManager.SharedInstance.MusicFadeOut(5);
		
		// Waits the same 5 seconds the fade-out was given before switching tracks.
		yield return new WaitForSeconds(5);
		
		AudioManager.SharedInstance.Music(songName);
		AudioManager.SharedInstance.MusicFadeIn(.1f); //play new
        currentSongPlaying = SetCurrentSong(songName);
	}
  
	public void PlayMenuMusic()
	{
        // Plays only at distance 0 with no checkpoint, so menu music doesn't restart mid-run.
        if (Distance.Instance.count == 0 && !AiGameManager.Instance.CheckpointUsed)
            this.Quickstart(MenuMusic.Name);
	}
     

    public void ForcePlaySong(string songName)
    {
        print("forceplay " + songName);
         Paused = false;
        StartCoroutine("Crossfade", songName); 
        // Recorded at once; Crossfade records it again after its fade if it runs to the end.
        currentSongPlaying = SetCurrentSong(songName);
    }
	//Call this from a UI Button
	public void SetSongActive(bool active , GameObject go)
	{
		for (int i = 0; i <Playlist.Length ; i++ ) 
		{
			// Needs every playlist entry to hold a row reference, so GetSongTable must have run
			// first.
			if(Playlist[i]._ref.gameObject.name  == go.name)
			{
				if (active)
				{
						PlayerPrefs.SetInt("SongActive" + i , 1);
				}
				else
				{
					PlayerPrefs.SetInt("SongActive" + i , 0);
				}
			}
		}
	}
	
	void OnApplicationPause(bool pauseState)
	{
		if (pauseState)
		{
			suspended = true;	
		}
		
	}
	
	/// <summary>
	/// Returns the first playlist entry with that name, or null for names only used by the menu or
	/// flight songs.
	/// </summary>
	private Song SetCurrentSong(string SongName)
	{
	    for(int i = 0 ; i < Playlist.Length ; i++)
	    {
	        if (Playlist[i].Name == SongName)
	        {
	          return Playlist[i];
	        }
	    }
		return null;
	}
	public void Quickstart(string filename)
	{
		AudioManager.SharedInstance.Music(filename);
	}

    public void UnlockSong(string filename)
    {
        // Count 3 with a checkpoint plays at once; count 3 without one calls ForcePlaySong, whose
        // crossfade then stops early; count 0 without a checkpoint changes nothing.
        if (Distance.Instance.count <= 5 && AiGameManager.Instance.CheckpointUsed)
            Quickstart(filename);
		else if (Distance.Instance.count > 0)
            ForcePlaySong(filename);

        // Only the first matching entry is unlocked; a name outside Playlist stores nothing.
        foreach(Song s in Playlist)
        {
            if (s.Name == filename)
            {
                s.unlocked = true;
                return;
            }
        }
    }

    public string AmIPlaying()
    {
        // Null if nothing has been set, or if the last song set was not in Playlist.
        return currentSongPlaying == null ? null : currentSongPlaying.Name;
    }
}
