using System;
using System.Collections.Generic;
using Area730.Notifications;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Local notifications, one per tag ("DailyReward", "Quests", "Match"): registering a tag again
    /// moves its notification to the new time. The registrations are saved, so turning
    /// notifications off cancels them all, and turning them back on schedules again those still
    /// ahead. The text of a tag is the localization code "notification_" + tag.
    /// </summary>
    public class NotificationManager : Manager<NotificationManager>
    {
        private const string ENABLED_KEY = "elmevex.notifications.enabled";
        private const string TAGS_KEY = "elmevex.notifications.tags";
        private const string TIME_KEY_PREFIX = "elmevex.notifications.time.";

        public const string TITLE_CODE = "notification_title";
        public const string MESSAGE_CODE_PREFIX = "notification_";

        [SerializeField]
        protected string _smallIcon = "notify_icon_small";
        [SerializeField]
        protected string _largeIcon = "notify_icon_big";

        /// <summary>Saved; on by default. Setting it cancels or reschedules the registered notifications.</summary>
        public static bool IsEnabled
        {
            get { return PersistentStorage.GetBool(ENABLED_KEY, true); }
            set
            {
                if (value == IsEnabled)
                {
                    return;
                }
                PersistentStorage.SetBool(ENABLED_KEY, value);
                if (value)
                {
                    Instance.ScheduleAll();
                }
                else
                {
                    Instance.CancelAll();
                }
            }
        }

        /// <summary>
        /// Shows the tag's notification at fireTime (on the UnbiasedTime clock), in place of the
        /// one registered before for the tag. A time already past schedules nothing.
        /// </summary>
        public void RegisterNotification(DateTime fireTime, string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            var tags = PersistentStorage.GetStringList(TAGS_KEY);
            if (!tags.Contains(tag))
            {
                tags.Add(tag);
                PersistentStorage.SetStringList(TAGS_KEY, tags);
            }
            PersistentStorage.SetDate(TIME_KEY_PREFIX + tag, fireTime);

            if (IsEnabled)
            {
                Schedule(tag, fireTime);
            }
        }

        private void ScheduleAll()
        {
            foreach (var tag in PersistentStorage.GetStringList(TAGS_KEY))
            {
                Schedule(tag, PersistentStorage.GetDate(TIME_KEY_PREFIX + tag));
            }
        }

        private void CancelAll()
        {
            foreach (var tag in PersistentStorage.GetStringList(TAGS_KEY))
            {
                AndroidNotifications.cancelNotification(IdOf(tag));
            }
        }

        private void Schedule(string tag, DateTime fireTime)
        {
            int id = IdOf(tag);
            AndroidNotifications.cancelNotification(id);

            TimeSpan delay = fireTime - UnbiasedTime.Instance.Now();
            if (delay <= TimeSpan.Zero)
            {
                return;
            }

            string title = LocalizationManager.GetLocalizedText(TITLE_CODE, Application.productName);
            string message = LocalizationManager.GetLocalizedText(MESSAGE_CODE_PREFIX + tag, string.Empty);

            var builder = new NotificationBuilder(id, title, message)
                .setDelay((long)delay.TotalMilliseconds)
                .setSmallIcon(_smallIcon)
                .setLargeIcon(_largeIcon)
                .setAutoCancel(true);
            AndroidNotifications.scheduleNotification(builder.build());
        }

        /// <summary>The same id for a tag on every run (string.GetHashCode is not).</summary>
        public static int IdOf(string tag)
        {
            unchecked
            {
                int hash = 17;
                foreach (char c in tag)
                {
                    hash = hash * 31 + c;
                }
                return hash & 0x7fffffff;
            }
        }
    }
}
