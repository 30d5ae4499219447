/*
 * Connects four buttons to the audio manager. Enabling the component subscribes click handlers
 * that mute or unmute music and sound effects and record each choice in PlayerPrefs. Disabling or
 * destroying the component removes those same handlers.
 */
using UnityEngine;


public class UIMusic : MonoBehaviour
{
    public UI_Selection MusicOn;
    public UI_Selection MusicOff;
    public UI_Selection SoundOn;
    public UI_Selection SoundOff;

    void Start()
    {

    }

    /// <summary>
    /// Handlers are added on every enable and removed in OnDisable, so turning the object off and
    /// on again does not leave duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        UIEventListener.Get(MusicOn.gameObject).onClick += OnMusicOn;
        UIEventListener.Get(MusicOff.gameObject).onClick += OnMusicOff;
        UIEventListener.Get(SoundOn.gameObject).onClick += OnSoundOn;
        UIEventListener.Get(SoundOff.gameObject).onClick += OnSoundOff;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    /// <summary>
    /// Both OnDisable and OnDestroy call this. Removing a handler that is already gone leaves the
    /// delegate unchanged, so the second call does no harm.
    /// </summary>
    private void UnsubscribeEvent()
    {
        UIEventListener.Get(MusicOn.gameObject).onClick -= OnMusicOn;
        UIEventListener.Get(MusicOff.gameObject).onClick -= OnMusicOff;
        UIEventListener.Get(SoundOn.gameObject).onClick -= OnSoundOn;
        UIEventListener.Get(SoundOff.gameObject).onClick -= OnSoundOff;
    }

    
    void OnMusicOn(GameObject button)
    {
        AudioManager.instance.MuteMusic(false);
        // Saved as UI_SettingsMenu reads them: "MusicMute" and "SoundMute" hold "True" while on.
        PlayerPrefs.SetString("MusicMute", "True");
    }

    void OnMusicOff(GameObject button)
    {
        AudioManager.instance.MuteMusic(true);
        PlayerPrefs.SetString("MusicMute", "False");
    }

    void OnSoundOn(GameObject button)
    {
        AudioManager.instance.MuteSFX(false);
        PlayerPrefs.SetString("SoundMute", "True");
    }

    void OnSoundOff(GameObject button)
    {
        AudioManager.instance.MuteSFX(true);
        PlayerPrefs.SetString("SoundMute", "False");
    }

}
