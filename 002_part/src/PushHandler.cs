using UnityEngine;

public class PushHandler : MonoBehaviour {

	public static PushHandler instance;

    bool firstTime = false;
	bool notify = true;

    /// <summary>
    /// "Notify" keeps the player's choice; the first run turns reminders on.
    /// </summary>
    void Awake() {
		instance = this;

		ELANManager.CancelRepeatingNotification();
		ELANManager.CancelAllNotifications();
		
		if (PlayerPrefs.HasKey("Notify")) {
			if (PlayerPrefs.GetInt("Notify") == 1)
				notify = true;
			else
				notify = false;
		} else {
			firstTime = true;
			PlayerPrefs.SetInt("Notify", 1); //on back
			notify = true;
		}
		
    }

    /// <summary>
    /// Clears any pending notifications first, so that calling this again does not stack
    /// duplicates. It then schedules a one-off reminder after 2 hours and a daily one starting
    /// after 1 day.
    /// </summary>
    void Start() {
		if (notify) {
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
			
			ELANNotification notificationTimeIntervalMinutes = new ELANNotification();
			notificationTimeIntervalMinutes.message = "We encourage you to buy the great ebook!";
			notificationTimeIntervalMinutes.title = "Adventures of Ai!";
			notificationTimeIntervalMinutes.delayTypeTime = EnumTimeType.EnumTimeType_hours;
			notificationTimeIntervalMinutes.delay = 2;
			notificationTimeIntervalMinutes.send();

			ELANNotification notificationTimeIntervalMinutes2 = new ELANNotification();
			notificationTimeIntervalMinutes2.message = "Play more to add to your country's score!";
			notificationTimeIntervalMinutes2.title = "Adventures of Ai";
			notificationTimeIntervalMinutes2.repetitionTypeTime = EnumTimeType.EnumTimeType_days;
			notificationTimeIntervalMinutes2.repetition = 1;
			notificationTimeIntervalMinutes2.delayTypeTime = EnumTimeType.EnumTimeType_days;
			notificationTimeIntervalMinutes2.delay = 1;
			notificationTimeIntervalMinutes2.send();
		}
    }


	/// <summary>
	/// Saves "Notify" as 1 (on) or 0 (off).
	/// </summary>
	public void NotifySwitch(bool control)
	{
		notify = control;

		if (notify) {
			PlayerPrefs.SetInt("Notify", 1); //on back
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
			
			ELANNotification notificationTimeIntervalMinutes = new ELANNotification();
			notificationTimeIntervalMinutes.message = "We encourage you to buy the great ebook!";
			notificationTimeIntervalMinutes.title = "Adventures of Ai!";
			notificationTimeIntervalMinutes.delayTypeTime = EnumTimeType.EnumTimeType_hours;
			notificationTimeIntervalMinutes.delay = 2;
			notificationTimeIntervalMinutes.send();

			ELANNotification notificationTimeIntervalMinutes2 = new ELANNotification();
			notificationTimeIntervalMinutes2.message = "Play more to add to your country's score!";
			notificationTimeIntervalMinutes2.title = "Adventures of Ai";
			notificationTimeIntervalMinutes2.repetitionTypeTime = EnumTimeType.EnumTimeType_days;
			notificationTimeIntervalMinutes2.repetition = 1;
			notificationTimeIntervalMinutes2.delayTypeTime = EnumTimeType.EnumTimeType_days;
			notificationTimeIntervalMinutes2.delay = 1;
			notificationTimeIntervalMinutes2.send();
		} else {
			PlayerPrefs.SetInt("Notify", 0); //on back
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
		}
		
		    
	}
}
