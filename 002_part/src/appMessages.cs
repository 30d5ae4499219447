/// <summary>
/// Message keys; GetMessageFor returns the member name, such as "AdvanceTrack".
/// </summary>
public static class appMessages {
  public enum Messages {
    dummy,
		AdvanceTrack,
		NewTrackSectionAvailable
  }

  public static string GetMessageFor(Messages message) {
    return message.ToString();
  }
}
