/*
 * Keeps the music, sound and push-notification toggles in PlayerPrefs and shows them on paired
 * On/Off selection widgets, the audio manager and the push handler. Awake sets both audio keys to
 * "True" on first run and highlights the audio buttons. Start, which Unity runs after every Awake
 * in the scene, reads the push flag and applies the audio state. The press handlers are button
 * callbacks: each writes its preference, updates the cached flag and passes the change to the
 * audio manager or push handler.
 */
using UnityEngine;

public class UI_SettingsMenu : MonoBehaviour {

    
	// Use this for initialization
	void Awake ()
    {
        if (!PlayerPrefs.HasKey("MusicMute"))
        {
            PlayerPrefs.SetString("MusicMute", "True");
        }
        // The flag is read by exact string match, so only "True" counts as set; any other stored
        // text reads as false.
        MusicMuted = PlayerPrefs.GetString("MusicMute") == "True";
        // A true flag highlights the On widget and, in Start and MusicPress, passes false to the
        // mute call, so the stored value works as a "music on" switch.
        MusicOn.Select(MusicMuted,false);
        MusicOff.Select(!MusicMuted, false);

        if (!PlayerPrefs.HasKey("SoundMute"))
        {
            PlayerPrefs.SetString("SoundMute", "True");
        }
        SoundMuted = PlayerPrefs.GetString("SoundMute") == "True";
        SoundOn.Select(SoundMuted, false);
        SoundOff.Select(!SoundMuted, false);
    }

    void Start()
    {
        // PushHandler saves "Notify" whenever the push buttons switch it.
        Pushes = PlayerPrefs.GetInt("Notify") == 1;

        PushOn.Select(Pushes, false);
        PushOff.Select(!Pushes,false);

        // set master mute
        AudioManager.SharedInstance.MuteMusic(!MusicMuted);
        AudioManager.instance.MuteSFX(!SoundMuted);
    }

    public void MusicPressOn()
    {
        MusicPress(true);
    }

    public void MusicPressOff()
    {
        MusicPress(false);
    }

    public void MusicPress(bool trigger)
    {
        // bool.ToString writes "True" or "False", which matches the comparison in Awake.
        PlayerPrefs.SetString("MusicMute",trigger.ToString());
        MusicMuted = trigger;
        AudioManager.instance.MuteMusic(!trigger);
    }

    public void SoundPressOn()
    {
        SoundPress(true);
    }

    public void SoundPressOff()
    {
        SoundPress(false);
    }

    public void SoundPress(bool trigger)
    {
        PlayerPrefs.SetString("SoundMute", trigger.ToString());
        SoundMuted = trigger;
        print(trigger);
        AudioManager.instance.MuteSFX(!trigger);
    }

    public void PushOnPress()
    {
        PlayerPrefs.SetInt("PushOn", 1);
        PushHandler.instance.NotifySwitch(true);
    }

    public void PushOffPress()
    {
        PlayerPrefs.SetInt("PushOn", 0);
        PushHandler.instance.NotifySwitch(false);
    }

    bool MusicMuted;
    bool SoundMuted;
    bool Pushes;
    public UI_Selection MusicOn;
    public UI_Selection MusicOff;
    public UI_Selection SoundOn;
    public UI_Selection SoundOff;
    public UI_Selection PushOn;
    public UI_Selection PushOff;

}
