// Stand-in for the Area730 Android local-notifications plugin: nothing reaches a device; the
// scheduled notifications are kept (a new one with the same id replaces the old one, cancel removes
// it) in a list that tests read, and each call writes a log line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    /// <summary>A built notification: what would be posted, and when.</summary>
    public class NotificationInstance
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        public long DelayMilliseconds { get; internal set; }
        public int Defaults { get; internal set; }
        public bool AlertOnlyOnce { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public string LargeIcon { get; internal set; }
        public string SmallIcon { get; internal set; }

        /// <summary>Set when scheduled: the system clock time it would show at.</summary>
        public DateTime FireTime { get; internal set; }
    }

    public class NotificationBuilder
    {
        readonly NotificationInstance _n;

        public NotificationBuilder(int id, string title, string body)
        {
            _n = new NotificationInstance { Id = id, Title = title, Body = body };
        }
        public NotificationBuilder setDelay(long delayMilliseconds) { _n.DelayMilliseconds = delayMilliseconds; return this; }
        public NotificationBuilder setLargeIcon(string icon) { _n.LargeIcon = icon; return this; }
        public NotificationBuilder setSmallIcon(string icon) { _n.SmallIcon = icon; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }

        public NotificationInstance build()
        {
            return new NotificationInstance
            {
                Id = _n.Id, Title = _n.Title, Body = _n.Body, DelayMilliseconds = _n.DelayMilliseconds,
                Defaults = _n.Defaults, AlertOnlyOnce = _n.AlertOnlyOnce, AutoCancel = _n.AutoCancel,
                LargeIcon = _n.LargeIcon, SmallIcon = _n.SmallIcon
            };
        }
    }

    public static class AndroidNotifications
    {
        static AndroidNotifications() { EngineLoop.Resetting += () => Scheduled.Clear(); }

        /// <summary>Host and test side (not part of the plugin): the notifications waiting to show.</summary>
        public static readonly List<NotificationInstance> Scheduled = new List<NotificationInstance>();

        public static void scheduleNotification(NotificationInstance notification)
        {
            if (notification == null) return;
            notification.FireTime = DateTime.Now.AddMilliseconds(notification.DelayMilliseconds);
            Scheduled.RemoveAll(n => n.Id == notification.Id);
            Scheduled.Add(notification);
            Debug.Log("Notification scheduled: " + notification.Id + " \"" + notification.Body + "\" at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public static void cancelNotification(int id)
        {
            var old = Scheduled.Find(n => n.Id == id);
            Scheduled.RemoveAll(n => n.Id == id);
            Debug.Log("Notification cancelled: " + id + (old == null ? " (none scheduled)" : " (was at " + old.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + ")"));
        }
    }
}
