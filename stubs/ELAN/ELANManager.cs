// Stand-in for the ELAN local-notification plug-in's ELANManager: keeps the notifications scheduled (Scheduled) instead of handing them to the device.
using System.Collections.Generic;
using UnityEngine;

public static class ELANManager
{
	public static readonly List<ELANNotification> Scheduled = new List<ELANNotification>();

	public static void CancelAllNotifications()
	{
		Scheduled.Clear();
		Debug.Log("ELAN: all notifications cancelled");
	}

	internal static void Schedule(ELANNotification notification)
	{
		Scheduled.Add(notification);
		Debug.Log("ELAN: notification " + notification.ID + " '" + notification.title + "': '" + notification.message + "' in " + notification.delay + " " + notification.delayTypeTime);
	}
}
