/*
 * Runs the game's audio from one persistent component. Awake claims the singleton slot and binds
 * the GameObject's AudioSource components by order: index 0 to music, 1 to a pause channel, and 2
 * to 7 to six effect channels. The Music calls load a clip by name, from Resources or a song
 * bundle, and play it looping on the music channel. SoundName and ForceClip pick an effect
 * channel: first one already holding the clip, then the pause channel while paused, then the first
 * idle one. Volumes requested through musicVolume, SoundName and ForceClip are saved in a list
 * parallel to the sources, and ApplyMaxVolume caps live volumes against maxVolume from those saved
 * values. The master fades and the muted property both drive the global AudioListener volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioManager : MonoBehaviour
{
	#region Singleton
	
	/// <summary>
	/// Set in Awake only by the instance that passes the duplicate check; unlike SharedInstance it
	/// logs nothing while empty.
	/// </summary>
	public static AudioManager instance {get; private set;}
	
	private static AudioManager _sharedInstance = null;
	
	private static readonly object padlock = new object();

    /// <summary>
    /// Returns the kept instance, logging a warning while none has run Awake yet; callers still
    /// receive null in that case.
    /// </summary>
    public static AudioManager SharedInstance
    {
        get
        {
            lock (padlock)
            {
                if (_sharedInstance == null)
                {
                    Debug.LogWarning("No Track Manager found!");
                }
                return _sharedInstance;
            }
        }
    }

    #endregion Singleton

	public string rootName;
	
	public string sounds;
	
	bool _muted = false;
	
	public string[] musicS;
	
	public string[] uiSoundsS;
	
	public string[] gameplayActiveSoundsS;
	
	public string[] gameplayBadSoundsS;
	
	public string[] miscSoundsS;
	
	protected AudioListener listener;
	
	private AudioSource musicSource;
	
	private AudioSource envSource;
	
	private AudioSource sfxSource1;

	private AudioSource sfxSource2;

	private AudioSource sfxSource3;

	private AudioSource sfxSource4;

	private AudioSource sfxSource5;

	private AudioSource sfxSource6;
	
	private AudioSource pauseSource;
	
	private AudioSource loopSource;
	
	public bool paused;

	public AudioSource tempSourceHolder;

	private AudioSource sfxSourceTemp;

	private bool musicWasPlaying;

	/// <summary>
	/// Applied through musicVolume in Awake, so it becomes both the music channel's starting volume
	/// and its saved volume.
	/// </summary>
	[Range(0,1)]
	public float initialMusicVolume = 0.5f;

	public float minLoop = 8;

	public float maxLoop = 15;

	/// <summary>
	/// Mutes by setting the global AudioListener volume to 0 or back to 1, so it affects every
	/// source. A master fade or MasterSoundOn later overwrites that volume without changing _muted.
	/// </summary>
	public bool muted {
		get {
			return _muted;
		}
		set {
			_muted = value;
			if (value) {
				AudioListener.volume = 0;
			} else {
				AudioListener.volume = 1;
			}
		}
	}

	public bool musicPlaying {
		get {
			return musicSource.isPlaying;
		}
	}

	/// <summary>
	/// Goes through SaveAudioSourceVolume so ApplyMaxVolume can restore this value later; writing
	/// musicSource.volume directly skips that step.
	/// </summary>
	public float musicVolume {
		get {
			return musicSource.volume;
		}
		set {
			musicSource.volume = value;
			SaveAudioSourceVolume(musicSource, value);
		}
	}
	
	public void Awake()
	{
		// A second manager, for example one in a newly loaded scene, destroys its whole GameObject
		// and returns before touching any fields.
		if(_sharedInstance != null && _sharedInstance != this)
        {
            Destroy(this.gameObject);
			return;
        }
        else
        {
            _sharedInstance = this;
        }

		instance = this;
		
		DontDestroyOnLoad (this.gameObject);
		
		TextAsset soundManifest = Resources.Load(rootName + sounds) as TextAsset;
		
		// Sources are taken in component order, and the saved volumes list holds one entry per
		// source at the same index, each starting at 0.
		audioSources = new List<AudioSource>();
		audioSources.AddRange(GetComponents<AudioSource>());
		audioSourceSavedVolumes = new List<float>(audioSources.Count);
		foreach (AudioSource audioSource in audioSources)
		{
			audioSourceSavedVolumes.Add(0.0f);
		}
		
		listener = gameObject.GetComponent<AudioListener>();
		
		// These fixed indices need at least eight AudioSource components on this GameObject, in
		// this order.
		musicSource = audioSources[0];
		pauseSource = audioSources[1];
		sfxSource1 = audioSources[2];
		sfxSource2 = audioSources[3];
		sfxSource3 = audioSources[4];
		sfxSource4 = audioSources[5];
		sfxSource5 = audioSources[6];
		sfxSource6 = audioSources[7];

		musicVolume = initialMusicVolume;
		SaveAudioSourceVolume(musicSource, initialMusicVolume);
	}
	
	/// <summary>
	/// Raises the listener volume from 0 to 1 over timer seconds of scaled frame time and must be
	/// run with StartCoroutine. With timer 2 and frames of 1/60 s, i grows by about 0.0083 a frame
	/// and passes 1 after about 120 frames; Lerp clamps, so the last frame sets exactly 1.
	/// </summary>
	public IEnumerator MasterFadeIn(float timer)
	{
	  float start = 0.0f;
	  float end = 1;

	  float i = 0.0f;
	  
	  float step = 1.0f/timer;
	  
	  while (i <= 1.0f) {
	      i += step * Time.deltaTime;
	      AudioListener.volume = Mathf.Lerp(start, end, i);
	      yield return null;
	  }
	}
	

	/// <summary>
	/// Same steps as MasterFadeIn, but from 1 down to 0, starting at full volume whatever the
	/// listener was at.
	/// </summary>
	public IEnumerator MasterFadeOut(float timer)
	{
	  float start = 1.0f;
	  float end  = 0;
	  
	  float i = 0.0f;
	  
	  float step = 1.0f/timer;

	  while (i <= 1) {
	      i += step * Time.deltaTime;
	      AudioListener.volume = Mathf.Lerp(start, end, i);
	      yield return null;
	  }
	}

	/// <summary>
	/// Started by method name, so StopCoroutine with the same string can end it; the string must
	/// match the method name exactly.
	/// </summary>
	public void MusicFadeOut(float duration)
	{
		StartCoroutine("musicFadeOut", duration);
	}

	/// <summary>
	/// Writes musicSource.volume directly from 1 to 0, bypassing musicVolume, so the saved music
	/// volume is unchanged and ApplyMaxVolume would bring the old level back.
	/// </summary>
	IEnumerator musicFadeOut(float timer)
	{
	  float start = 1.0f;
	  float end  = 0;
	  
	  float i = 0.0f;
	  
	  float step = 1.0f/timer;

	  while (i <= 1) {
	      i += step * Time.deltaTime;
	      musicSource.volume = Mathf.Lerp(start, end, i);
	      yield return null;
	  }
	}
	public void MusicFadeIn(float duration)
	{
		StartCoroutine("musicFadein", duration);
	}
	IEnumerator musicFadein(float timer)
	{
	  float start = 0;
	  float end = 1;

	  float i = 0.0f;
	  
	  float step = 1.0f/timer;
	  
	  while (i <= 1) {
	      i += step * Time.deltaTime;
	      musicSource.volume = Mathf.Lerp(start, end, i);
	      yield return null;
	  }
	}
	/// <summary>
	/// Fades the listener from 1 to 0 over timerOut, then back to 1 over timerIn, reusing i and
	/// swapping the Lerp ends for the second half.
	/// </summary>
	public IEnumerator MasterFadeOutIn(float timerOut, float timerIn){
		  float start = 1.0f;
		  float end  = 0;
		  
		  float i = 0.0f;
		  
		  float step = 1.0f/timerOut;

		  while (i <= 1.0f) {
		      i += step * Time.deltaTime;
		      AudioListener.volume = Mathf.Lerp(start, end, i);
		      yield return null;
		  }
		  
		  i = 0.0f;
		  
		  step = 1.0f/timerIn;
		  
		  while (i <= 1.0f) {
		      i += step * Time.deltaTime;
		      AudioListener.volume = Mathf.Lerp(end, start, i);
		      yield return null;
		  }
	}

	public void MasterSoundOn()
	{
		AudioListener.volume = 1;
	}

	/// <summary>
	/// Plays clip1 for the length of that clip, waiting in scaled time, then switches to clip2
	/// looping; clip1 keeps whatever loop setting the music channel already had.
	/// </summary>
	public IEnumerator MusicLead(int clip1, int clip2)
	{
		musicSource.Stop();
		musicSource.clip = Resources.Load(rootName + musicS[clip1]) as AudioClip;
		musicSource.Play();
		
		yield return new WaitForSeconds(musicSource.clip.length);
		
		musicSource.Stop();
		musicSource.clip = Resources.Load(rootName + musicS[clip2]) as AudioClip;
		musicSource.loop = true;
		musicSource.Play();
	}

	public bool Music(int clipNameIndex)
	{
		// An out-of-range index returns false without touching the current music.
		if (clipNameIndex < 0 || clipNameIndex >= musicS.Length)
		{
			return false;
		}
		
		if (!Music(musicS[clipNameIndex]))
		{
			return false;
		}
		
		return true;
	}
	
	public bool Music(string clipName)
	{
		musicSource.loop = true;
		// Resources is tried first under rootName, while the bundle lookup uses the bare clip
		// name. If both fail, Music(AudioClip) gets null and returns false, leaving the current
		// music playing.
		AudioClip clip = Resources.Load(rootName + clipName) as AudioClip;
		if (clip==null) {
			AssetBundle bundle = AssetBundleDownloader.Instance.FindSongBundle(clipName);
			if (bundle !=null) {
				clip = bundle.Load(clipName, typeof(AudioClip)) as AudioClip;
			} 
		};

		if (!Music(clip))
		{
			return false;
		}
		
		return true;
	}

	public float MusicLegnth(){
		return musicSource.clip.length;
	}

	/// <summary>
	/// Reports the assigned clip even when it is stopped or paused, and a single space when there
	/// is none.
	/// </summary>
	public string SongNamePlaying(){
		if (musicSource.clip) {
			return musicSource.clip.name;
		} else {
			return " ";
		}
	}

	
	/// <summary>
	/// Stops whatever is on the music channel, then plays the clip looping from the start, even if
	/// it is the same clip.
	/// </summary>
	public bool Music(AudioClip clip)
	{
		if (clip == null)
		{
			return false;
		}
		
		StopMusic();
		
		musicSource.clip = clip;
		musicSource.loop = true;
		
		musicSource.Play();
		
		return true;
	}
	
	public void StopMusic()
	{
		musicSource.Stop();
	}
	
	/// <summary>
	/// Chooses a channel like SoundName, but when all six effect channels are busy it takes channel
	/// 1 without any priority check, so a non-null clip always plays. The cascade gives the first
	/// idle channel in order: with 1 and 2 playing and 3 idle, the test for 1 and 2 is the first to
	/// hold and gives channel 3.
	/// </summary>
	public void ForceClip(AudioClip clip, float audioLevel)
	{
		if (clip == null)
		{
			return;
		}
		
		AudioSource channelToUse;
		
		if (pauseSource.clip == clip)
		{
			channelToUse = pauseSource;
		}
		else if (sfxSource1.clip == clip)
		{
			channelToUse = sfxSource1;
		}
		else if (sfxSource2.clip == clip)
		{
			channelToUse = sfxSource2;
		}
		else if (sfxSource3.clip == clip)
		{
			channelToUse = sfxSource3;
		}
		else if (sfxSource4.clip == clip)
		{
			channelToUse = sfxSource4;
		}
		else if (sfxSource5.clip == clip)
		{
			channelToUse = sfxSource5;
		}
		else if (sfxSource6.clip == clip)
		{
			channelToUse = sfxSource6;
		}
		else if (paused)
		{
			channelToUse = pauseSource;
		}
		else if (sfxSource1.isPlaying && sfxSource2.isPlaying && sfxSource3.isPlaying && sfxSource4.isPlaying && sfxSource5.isPlaying && sfxSource6.isPlaying)
		{
			channelToUse = sfxSource1;
		}
		else if (sfxSource1.isPlaying && sfxSource2.isPlaying && sfxSource3.isPlaying && sfxSource4.isPlaying && sfxSource5.isPlaying)
		{
			channelToUse = sfxSource6;
		}
		else if (sfxSource1.isPlaying && sfxSource2.isPlaying && sfxSource3.isPlaying && sfxSource4.isPlaying)
		{
			channelToUse = sfxSource5;
		}
		else if (sfxSource1.isPlaying && sfxSource2.isPlaying && sfxSource3.isPlaying)
		{
			channelToUse = sfxSource4;
		}
		else if (sfxSource1.isPlaying && sfxSource2.isPlaying)
		{
			channelToUse = sfxSource3;
		}
		else if (sfxSource1.isPlaying)
		{
			channelToUse = sfxSource2;
		}
		else
		{
			channelToUse = sfxSource1;
		}
		
		// The live volume is capped, but the saved value is the full request. A request of 0.9
		// under a cap of 0.6 plays at 0.6, and ApplyMaxVolume returns it to 0.9 if the cap rises
		// to 1.
		if (audioLevel > maxVolume && !soundNamesExemptFromMaxVolume.Contains(clip.name) )
		{
			channelToUse.volume = maxVolume;
		}
		else
		{
			channelToUse.volume = audioLevel;
		}
		SaveAudioSourceVolume(channelToUse, audioLevel);
		
		channelToUse.clip = clip;
		// Effects played through this method never loop.
		channelToUse.loop = false;
		channelToUse.Play();
	}
	
	
	
	
	
	/// <summary>
	/// Only the six effect channels are searched, so the pause channel keeps playing. The name is
	/// matched against the clip's own name, not the Resources path with rootName.
	/// </summary>
	public void StopSound(string clipName)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		
		// Every source holding the clip is stopped, a paused one too; a source left without a clip
		// is skipped.
		if (sfxSource1.clip != null && sfxSource1.clip.name == clipName)
		{
			sfxSource1.loop = false;
			sfxSource1.Stop();
			sfxSource1.clip = null;
		}

		if (sfxSource2.clip != null && sfxSource2.clip.name == clipName)
		{
			sfxSource2.loop = false;
			sfxSource2.Stop();
			sfxSource2.clip = null;
		}

		if (sfxSource3.clip != null && sfxSource3.clip.name == clipName)
		{
			sfxSource3.loop = false;
			sfxSource3.Stop();
			sfxSource3.clip = null;
		}

		if (sfxSource4.clip != null && sfxSource4.clip.name == clipName)
		{
			sfxSource4.loop = false;
			sfxSource4.Stop();
			sfxSource4.clip = null;
		}

		if (sfxSource5.clip != null && sfxSource5.clip.name == clipName)
		{
			sfxSource5.loop = false;
			sfxSource5.Stop();
			sfxSource5.clip = null;
		}

		if (sfxSource6.clip != null && sfxSource6.clip.name == clipName)
		{
			sfxSource6.loop = false;
			sfxSource6.Stop();
			sfxSource6.clip = null;
		}
	}

	/// <summary>
	/// Loads rootName plus clipName from Resources and plays it, returning the clip. It returns
	/// null when the name is empty, no clip is found, or the sound is dropped. toggle makes the
	/// clip loop until it is stopped or cleared.
	/// </summary>
	public AudioClip SoundName(string clipName, float audioLevel, bool toggle= false, int priority=0x80)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return null;
		}
		
		AudioSource channelToUse;


		
		AudioClip clip = Resources.Load(rootName + clipName) as AudioClip;
		if (clip==null) {
			AssetBundle bundle = null;
			if(bundle !=null) {
				clip = bundle.Load(clipName, typeof(AudioClip)) as AudioClip;
			} 
		};
		if (clip == null)
		{
			return null;
		}
		
		// A channel already holding this clip object is reused, so replaying a sound restarts it
		// instead of taking a second channel.
		channelToUse = GetCurrentSFXSource(clip);
		
		if (channelToUse == null)
		{
			if (paused)
			{
				channelToUse = pauseSource;
			}
			else
			{
				channelToUse = GetIdleSFXSource();
				if (channelToUse == null)
				{
					// With all six busy, the candidate is the channel with the smallest priority
					// value, and the sound is dropped only when that value is above the requested
					// priority. With the default 0x80 and every channel at 128, 128 is not above
					// 128, so channel 1 is replaced.
					channelToUse = GetSFXSourceWithLowestPriority();
					if (channelToUse.priority > priority)
					{
						return null;
					}
				}
			}
		}
		
		// Exemption here is checked by the requested name, whereas ForceClip checks clip.name.
		if (audioLevel > maxVolume  && !soundNamesExemptFromMaxVolume.Contains(clipName))
		{
			channelToUse.volume = maxVolume;
		}
		else
		{
			channelToUse.volume = audioLevel;
		}
		SaveAudioSourceVolume(channelToUse, audioLevel);
		
		
		channelToUse.clip = clip;
		
		if (toggle)
		{
			channelToUse.loop = true;
		}
		else
		{
			channelToUse.loop = false;
		}
		
		channelToUse.Play();
		
		
		return clip;
	}
	
	/// <summary>
	/// Matches by clip reference, checking the pause channel first, and returns null when no
	/// channel holds the clip.
	/// </summary>
	AudioSource GetCurrentSFXSource(AudioClip clip)
	{
		if (pauseSource.clip == clip)
		{
			return pauseSource;
		}
		else if (sfxSource1.clip == clip)
		{
			return sfxSource1;
		}
		else if (sfxSource2.clip == clip)
		{
			return sfxSource2;
		}
		else if (sfxSource3.clip == clip)
		{
			return sfxSource3;
		}
		else if (sfxSource4.clip == clip)
		{
			return sfxSource4;
		}
		else if (sfxSource5.clip == clip)
		{
			return sfxSource5;
		}
		else if (sfxSource6.clip == clip)
		{
			return sfxSource6;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Returns the first channel from 1 to 6 that is not playing, or null when all six are playing.
	/// </summary>
	AudioSource GetIdleSFXSource()
	{
		if (sfxSource1.isPlaying)
		{
			if (sfxSource2.isPlaying)
			{
				if (sfxSource3.isPlaying)
				{
					if (sfxSource4.isPlaying)
					{
						if (sfxSource5.isPlaying)
						{
							if (sfxSource6.isPlaying)
							{
								return null;
							}
							else
							{
								return sfxSource6;
							}
						}
						else
						{
							return sfxSource5;
						}
					}
					else
					{
						return sfxSource4;
					}
				}
				else
				{
					return sfxSource3;
				}
			}
			else
			{
				return sfxSource2;
			}
		}
		else
		{
			return sfxSource1;
		}
	}
	
	AudioSource GetSFXSourceWithLowestPriority()
	{
		// Ties keep the earlier channel, since only a strictly smaller value replaces the current
		// choice.
		int lowestPriority = sfxSource1.priority;
		AudioSource lowestSource = sfxSource1;

		// Every channel is compared, so the lowest number wins. For example, priorities 128, 100, 50
		// give channel 3.
		if (sfxSource2.priority < lowestPriority)
		{
			lowestPriority = sfxSource2.priority;
			lowestSource = sfxSource2;
		}
		if (sfxSource3.priority < lowestPriority)
		{
			lowestPriority = sfxSource3.priority;
			lowestSource = sfxSource3;
		}
		if (sfxSource4.priority < lowestPriority)
		{
			lowestPriority = sfxSource4.priority;
			lowestSource = sfxSource4;
		}
		if (sfxSource5.priority < lowestPriority)
		{
			lowestPriority = sfxSource5.priority;
			lowestSource = sfxSource5;
		}
		if (sfxSource6.priority < lowestPriority)
		{
			lowestPriority = sfxSource6.priority;
			lowestSource = sfxSource6;
		}

		return lowestSource;
	}

	/// <summary>
	/// Stops coroutines running on this component, including the music fades, then stops and clears
	/// every channel, music included. Unlike KillSFX, it leaves paused as it was.
	/// </summary>
	public void Off()
	{
		StopAllCoroutines();

		musicSource.Stop();
		sfxSource1.Stop();
		sfxSource2.Stop();
		sfxSource3.Stop();
		sfxSource4.Stop();
		sfxSource5.Stop();
		sfxSource6.Stop();
		pauseSource.Stop();

		musicSource.clip = null;
		pauseSource.clip = null;
		sfxSource1.clip = null;
		sfxSource2.clip = null;
		sfxSource3.clip = null;
		sfxSource4.clip = null;
		sfxSource5.clip = null;
		sfxSource6.clip = null;
	}
	
	public void MuteToggle()
	{
		muted = !muted;
	}

	/// <summary>
	/// Clears the effect and pause channels but leaves music alone, and resets paused so new sounds
	/// go back to the effect channels.
	/// </summary>
	public void KillSFX()
	{
		sfxSource1.Stop();
		sfxSource2.Stop();
		sfxSource3.Stop();
		sfxSource4.Stop();
		sfxSource5.Stop();
		sfxSource6.Stop();
		pauseSource.Stop();
		
		pauseSource.clip = null;
		sfxSource1.clip = null;
		sfxSource2.clip = null;
		sfxSource3.clip = null;
		sfxSource4.clip = null;
		sfxSource5.clip = null;
		sfxSource6.clip = null;
		
		paused = false;
	}

	/// <summary>
	/// Pausing clears the clip of each effect channel that has finished, so the Play calls on
	/// resume restart only channels that were cut off; a channel with no clip does not play. The
	/// pause channel is never paused, and SoundName routes to it while paused is set.
	/// </summary>
	public void Pause(bool on)
	{
		if (on)
		{
			if (!sfxSource1.isPlaying)
			{
				sfxSource1.clip = null;
			}
			if (!sfxSource2.isPlaying)
			{
				sfxSource2.clip = null;
			}
			if (!sfxSource3.isPlaying)
			{
				sfxSource3.clip = null;
			}
			if (!sfxSource4.isPlaying)
			{
				sfxSource4.clip = null;
			}
			if (!sfxSource5.isPlaying)
			{
				sfxSource5.clip = null;
			}
			if (!sfxSource6.isPlaying)
			{
				sfxSource6.clip = null;
			}
			
			paused = true;
			
			// Read before the Pause call, so it records whether music was running at the moment of
			// pausing.
			musicWasPlaying = musicSource.isPlaying;
			musicSource.Pause();
			sfxSource1.Pause();
			sfxSource2.Pause();
			sfxSource3.Pause();
			sfxSource4.Pause();
			sfxSource5.Pause();
			sfxSource6.Pause();
		}
		else
		{
			paused = false;
			
			// Play resumes a paused source where it stopped, but it also restarts a stopped source
			// that still holds a clip, so music plays again only if it was playing at the pause.
			if (musicWasPlaying)
				musicSource.Play();
			sfxSource1.Play();
			sfxSource2.Play();
			sfxSource3.Play();
			sfxSource4.Play();
			sfxSource5.Play();
			sfxSource6.Play();
		}
	}

	/// <summary>
	/// Works like Pause but leaves music running and plays the end-screen clip on a spare channel
	/// kept in sfxSourceTemp. Calling it with false requires an earlier call with true, because
	/// that path uses the channel and then drops it.
	/// </summary>
	public void EndScreenPause(bool on)
	{
		if (on)
		{
			string clipName = "SFX_Run_EndFF";
			AudioClip clip = Resources.Load(rootName + clipName) as AudioClip;

			// This is taken before the pause. If all six channels are busy, the pause channel
			// plays it, so the paused effects keep their clips.
			sfxSourceTemp = GetIdleSFXSource();
			if (sfxSourceTemp == null)
				sfxSourceTemp = pauseSource;

			
			if (!sfxSource1.isPlaying)
			{
				sfxSource1.clip = null;
			}
			if (!sfxSource2.isPlaying)
			{
				sfxSource2.clip = null;
			}
			if (!sfxSource3.isPlaying)
			{
				sfxSource3.clip = null;
			}
			if (!sfxSource4.isPlaying)
			{
				sfxSource4.clip = null;
			}
			if (!sfxSource5.isPlaying)
			{
				sfxSource5.clip = null;
			}
			if (!sfxSource6.isPlaying)
			{
				sfxSource6.clip = null;
			}
			
			paused = true;
			
			sfxSource1.Pause();
			sfxSource2.Pause();
			sfxSource3.Pause();
			sfxSource4.Pause();
			sfxSource5.Pause();
			sfxSource6.Pause();

			sfxSourceTemp.clip = clip;
			sfxSourceTemp.Play();
		}
		else
		{
			paused = false;

			// The end clip is stopped and cleared first, so the Play calls below do not start it
			// again if it sat on one of the six channels.
			sfxSourceTemp.Stop();
			sfxSourceTemp.clip = null;
			sfxSourceTemp = null;

			sfxSource1.Play();
			sfxSource2.Play();
			sfxSource3.Play();
			sfxSource4.Play();
			sfxSource5.Play();
			sfxSource6.Play();
		}
	}

	/// <summary>
	/// Uses the source's own mute flag, which is independent of the listener volume that muted
	/// sets.
	/// </summary>
	public void MuteMusic(bool check){
		if (check) {
			musicSource.mute = true;
		}
		else {
			musicSource.mute = false;
		}
	}

	/// <summary>
	/// The pause channel is not muted here.
	/// </summary>
	public void MuteSFX(bool check){
		if (check) {
			sfxSource1.mute = true;
			sfxSource2.mute = true;
			sfxSource3.mute = true;
			sfxSource4.mute = true;
			sfxSource5.mute = true;
			sfxSource6.mute = true;

		}
		else {
			sfxSource1.mute = false;
			sfxSource2.mute = false;
			sfxSource3.mute = false;
			sfxSource4.mute = false;
			sfxSource5.mute = false;
			sfxSource6.mute = false;
		}
	}
	
	private float _maxVolume = 1.0f;
	
	/// <summary>
	/// Every change reapplies the cap to all sources at once.
	/// </summary>
	public float maxVolume {
		get {
			return _maxVolume;
		}
		set {
			_maxVolume = value;
			ApplyMaxVolume();
		}
	}
	
	/// <summary>
	/// Moves maxVolume linearly to the target over duration seconds, reapplying the cap each frame,
	/// then sets the target exactly. From 1 to 0.2 over 2 s, an elapsed time of 1 s gives 0.6. A
	/// duration of 0 or less skips the loop and jumps straight to the target.
	/// </summary>
	public IEnumerator FadeMaxVolumeSequence(float newMaxVolume, float duration)
	{
		float initialMaxVolume = maxVolume;
		
		float elapsed = 0.0f;
		while (elapsed < duration)
		{
			maxVolume = Mathf.Lerp(initialMaxVolume, newMaxVolume, (elapsed / duration));
			yield return null;
			elapsed += Time.deltaTime;
		}
		
		maxVolume = newMaxVolume;
	}
	
	
	/// <summary>
	/// Sources whose clip matches one of these names bypass the cap and play at their saved volume.
	/// </summary>
	private List<string> soundNamesExemptFromMaxVolume = new List<string>();
	
	/// <summary>
	/// Does not reapply the cap, so formerly exempt sources keep their current volume until the cap
	/// is next applied.
	/// </summary>
	public void ClearSoundNamesExemptFromMaxVolume()
	{
		soundNamesExemptFromMaxVolume.Clear();
	}
	
	/// <summary>
	/// Adds the name only once, then reapplies the cap so a clip already playing under that name
	/// regains its saved volume.
	/// </summary>
	public void ExemptSoundNameFromMaxVolume(string soundName)
	{
		if (!soundNamesExemptFromMaxVolume.Contains(soundName))
		{
			soundNamesExemptFromMaxVolume.Add(soundName);
		}
		
		ApplyMaxVolume();
	}
	
	/// <summary>
	/// A source without a clip is set to maxVolume itself. Otherwise the saved volume is used,
	/// capped unless the clip name is exempt: saved 0.8 under a cap of 0.5 gives 0.5, and the same
	/// source returns to 0.8 when the cap rises to 1.
	/// </summary>
	private void ApplyMaxVolume()
	{
		foreach (AudioSource audioSrc in audioSources)
		{
			if (audioSrc.clip == null)
			{
				audioSrc.volume = maxVolume;
			}
			else
			{
				// The saved list is indexed in step with audioSources, as built in Awake.
				float savedVolume = audioSourceSavedVolumes[audioSources.IndexOf(audioSrc)];
				
				if (soundNamesExemptFromMaxVolume.Contains(audioSrc.clip.name))
				{
					audioSrc.volume = savedVolume;
				}
				else if (savedVolume > maxVolume)
				{
					audioSrc.volume = maxVolume;
				}
				else
				{
					audioSrc.volume = savedVolume;
				}
			}
		}
	}

	private List<AudioSource> audioSources;
	private List<float> audioSourceSavedVolumes;
	
	/// <summary>
	/// Sources outside the list are ignored, and the stored value is the request before any cap.
	/// </summary>
	private void SaveAudioSourceVolume(AudioSource audioSrc, float volume)
	{
		if (audioSources.Contains(audioSrc))
		{
			audioSourceSavedVolumes[audioSources.IndexOf(audioSrc)] = volume;
		}
	}
	
	/// <summary>
	/// Toggles the music channel. It returns true when it paused the music, and false when it
	/// called Play, which resumes, restarts a stopped clip, or plays nothing when there is no clip.
	/// </summary>
	public bool PauseMusic()
	{
		if (musicSource.isPlaying)
		{
			musicSource.Pause();
			return true;
		}
		else
		{
			musicSource.Play();
			return false;
		}
	}
}
