/*
 * Defines six small-icon choices and a plain parameter class for one Android notification: an id,
 * a delay before it shows, texts, icon and colour, and sound, vibration and light flags that all
 * default to on.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell = 0,
        Clock = 1,
        Event = 2,
        Heart = 3,
        Message = 4,
        Star = 5
    }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
