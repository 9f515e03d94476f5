// Stand-in for the device's local notifications (the OS scheduler behind the notifications
// plug-in): keeps what is scheduled (name and fire time) and logs each change; a cancel removes
// every pending notification of that name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScheduledNotification
{
	public string name;
	public DateTime fireDate;
}

public static class DeviceNotifications
{
	public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

	public static void Schedule(string name, DateTime fireDate)
	{
		ScheduledNotification notification = new ScheduledNotification();
		notification.name = name;
		notification.fireDate = fireDate;
		Scheduled.Add(notification);
		Debug.Log("[Notifications] scheduled " + name + " at " + fireDate.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	public static void Cancel(string name)
	{
		for (int i = Scheduled.Count - 1; i >= 0; i--)
		{
			if (Scheduled[i].name == name)
			{
				Debug.Log("[Notifications] cancelled " + name);
				Scheduled.RemoveAt(i);
			}
		}
	}
}
