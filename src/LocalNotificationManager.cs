using System;
using UnityEngine;
using pellefen.Notifications;

/// <summary>
/// Schedules and cancels the device's local notifications, each named after its
/// ERegisteredNotification; one of a name is pending at a time.
/// </summary>
public class LocalNotificationManager
{
	private static LocalNotificationManager instance;

	public static LocalNotificationManager GetLocalNotificationsManager()
	{
		if (instance == null)
		{
			instance = new LocalNotificationManager();
		}
		return instance;
	}

	/// <summary>
	/// Schedules the notification delayInSeconds from now (at once when the delay is not
	/// positive), in place of any of the same name still pending.
	/// </summary>
	public void scheduleNotificationByName(ERegisteredNotification type, double delayInSeconds)
	{
		string name = type.ToString();
		DeviceNotifications.Cancel(name);
		DateTime fireDate = SessionManager.GetNow().AddSeconds(Math.Max(0, delayInSeconds));
		DeviceNotifications.Schedule(name, fireDate);
	}

	public void cancelScheduledTypeOfNotifications(ERegisteredNotification type)
	{
		DeviceNotifications.Cancel(type.ToString());
	}
}
