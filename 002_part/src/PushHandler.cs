using UnityEngine;

public class PushHandler : MonoBehaviour {

	public static PushHandler instance;

    bool firstTime = false;
	bool notify = true;

    /// <summary>
    /// "Notify" is set to 0 before it is read, so the check below always finds 0 and turns notify
    /// off. The first-time branch never runs.
    /// </summary>
    void Awake() {
		instance = this;

		PlayerPrefs.SetInt("Notify", 0); //on back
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
	/// Both branches save "Notify" as 0.
	/// </summary>
	public void NotifySwitch(bool control)
	{
		notify = control;

		if (notify) {
			PlayerPrefs.SetInt("Notify", 0); //on back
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
