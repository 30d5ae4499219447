/// <summary>
/// When OnClick is invoked, plays SoundToPlay at volume Level through the shared AudioManager.
/// </summary>
public class UI_ButtonSound : UnityEngine.MonoBehaviour {
	public string SoundToPlay = "SFX_FE_forward03";
	public float Level = 1f; // Full volume
	public UI_ButtonSound () {}

	private void OnClick ()  {
		AudioManager.instance.SoundName(SoundToPlay, Level, false, 128);
	}
}
