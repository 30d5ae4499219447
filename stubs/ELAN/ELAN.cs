// Stand-in for the ELAN local-notification plug-in (a device service): it keeps what was scheduled and
// cancelled instead of asking the phone to show it.
using System.Collections.Generic;

public enum EnumTimeType { EnumTimeType_seconds, EnumTimeType_minutes, EnumTimeType_hours, EnumTimeType_days }

public class ELANNotification
{
	public string title = "", message = "";
	public EnumTimeType delayTypeTime;
	public int delay;
	public EnumTimeType repetitionTypeTime;
	public int repetition;
	public void send() => ELANManager.Scheduled.Add(this);
}

public static class ELANManager
{
	/// <summary>Notifications waiting on the device; cancelling removes them.</summary>
	public static readonly List<ELANNotification> Scheduled = new List<ELANNotification>();
	public static void CancelAllNotifications() => Scheduled.Clear();
	public static void CancelRepeatingNotification() => Scheduled.RemoveAll(n => n.repetition > 0);
}
