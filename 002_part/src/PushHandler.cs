/*
 * On Awake, clears every scheduled notification and reads the "Notify" preference, saving 1 on the
 * first run so reminders default to on. When on, Start schedules a one-off reminder two hours out
 * and a daily repeating one starting a day out. NotifySwitch saves the choice and either
 * reschedules both or only cancels. instance points to the most recent object to run Awake.
 */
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

		// Clearing here means a launch with notifications off leaves nothing scheduled from
		// earlier runs.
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

    void Start() {
		if (notify) {
			// Cancelling right before sending keeps repeated scheduling from stacking duplicate
			// reminders.
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
			
			ELANNotification ebookReminder = new ELANNotification();
			ebookReminder.message = "We encourage you to buy the great ebook!";
			ebookReminder.title = "Adventures of Ai!";
			ebookReminder.delayTypeTime = EnumTimeType.EnumTimeType_hours;
			ebookReminder.delay = 2;
			ebookReminder.send();

			ELANNotification dailyReminder = new ELANNotification();
			dailyReminder.message = "Play more to add to your country's score!";
			dailyReminder.title = "Adventures of Ai";
			dailyReminder.repetitionTypeTime = EnumTimeType.EnumTimeType_days;
			// With the day-based repetition type this repeats every day.
			dailyReminder.repetition = 1;
			dailyReminder.delayTypeTime = EnumTimeType.EnumTimeType_days;
			dailyReminder.delay = 1;
			dailyReminder.send();
		}
    }


	/// <summary>
	/// Saves "Notify" as 1 (on) or 0 (off).
	/// </summary>
	public void NotifySwitch(bool control)
	{
		// The choice is saved at once, so the next launch's Awake reads it back.
		notify = control;

		if (notify) {
			PlayerPrefs.SetInt("Notify", 1); //on back
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
			
			ELANNotification ebookReminder = new ELANNotification();
			ebookReminder.message = "We encourage you to buy the great ebook!";
			ebookReminder.title = "Adventures of Ai!";
			ebookReminder.delayTypeTime = EnumTimeType.EnumTimeType_hours;
			ebookReminder.delay = 2;
			ebookReminder.send();

			ELANNotification dailyReminder = new ELANNotification();
			dailyReminder.message = "Play more to add to your country's score!";
			dailyReminder.title = "Adventures of Ai";
			dailyReminder.repetitionTypeTime = EnumTimeType.EnumTimeType_days;
			dailyReminder.repetition = 1;
			dailyReminder.delayTypeTime = EnumTimeType.EnumTimeType_days;
			dailyReminder.delay = 1;
			dailyReminder.send();
		} else {
			PlayerPrefs.SetInt("Notify", 0); //on back
			ELANManager.CancelRepeatingNotification();
			ELANManager.CancelAllNotifications();
		}
		
		    
	}
}
