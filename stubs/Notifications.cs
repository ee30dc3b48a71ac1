// Stand-in for the phone's notifications plug-in (Assets.SimpleAndroidNotifications): nothing reaches the
// phone; each notification is kept in a pending list and logged with its delay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		public static readonly List<NotificationParams> Pending = new List<NotificationParams>();
		static int lastId;

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
		{
			var notification = new NotificationParams { Id = ++lastId, Delay = delay, Title = title, Message = message, SmallIcon = smallIcon, SmallIconColor = smallIconColor };
			Pending.Add(notification);
			Debug.Log("Notification " + notification.Id + " in " + delay + ": " + title + " " + message);
			return notification.Id;
		}

		public static void CancelAll()
		{
			Pending.Clear();
			Debug.Log("Notifications cancelled");
		}
	}
}
