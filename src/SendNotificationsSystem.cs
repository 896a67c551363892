/*
 * Reacts when the schedule component is added to the meta context. Each name in the map is
 * resolved against the notification config and scheduled with the Android notification API. The
 * service's own list is then cleared, and the entity holding the schedule is marked for
 * destruction. Entries whose time has already passed are skipped.
 */
using System;
using System.Collections.Generic;
using Area730.Notifications;
using Entitas;
using Zalvevex.Common;
using Zenject;

namespace Zalvevex
{
	public class SendNotificationsSystem : ReactiveSystem<MetaEntity>
	{
		private readonly Contexts _contexts;
		private readonly NotificationConfig _notificationConfig;
		[Inject]
		private NotificationService _service;

		public SendNotificationsSystem(Contexts contexts, GameConfig config) : base(contexts.meta)
		{
			_notificationConfig = config.notificationConfig;
			_contexts = contexts;
		}

		protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context)
		{
			return context.CreateCollector(MetaMatcher.ScheduleNotification);
		}

		protected override bool Filter(MetaEntity entity)
		{
			return entity.hasScheduleNotification;
		}

		protected override void Execute(List<MetaEntity> entities)
		{
			var notifications = _contexts.meta.scheduleNotification.scheduledNotifications;
			// When the map is empty, this returns early. The service list is not cleared and the
			// entity is not flagged for destruction.
			if (notifications.Count <= 0) return;

			foreach (var name in notifications.Keys)
			{
				SendNotification(notifications[name], _notificationConfig.GetByName(name));
			}
			
			// The null-conditional call does nothing when the service has no list.
			_service.scheduledNotifications?.Clear();

			_contexts.meta.scheduleNotificationEntity.flagDestroy = true;
		}

		private void SendNotification(DateTime fireAt, Notification notification)
		{
			// Past times are dropped silently, with no error.
			if (fireAt < DateTime.Now) return;

			string message = LocalizationManager.GetLocalizedText(notification.message);
			string title = notification.title;

			// The delay runs to five minutes after fireAt. For example, with fireAt at 10:00 and
			// now at 9:50, this gives 900 seconds, which becomes 900000 ms below.
			long seconds = (long) (fireAt.AddMinutes(5) - DateTime.Now).TotalSeconds;

			var builder = new NotificationBuilder(notification.id, title, message);
			builder
				.setDefaults(-1)
				.setAlertOnlyOnce(true)
				.setDelay(seconds * 1000L)
				.setLargeIcon(notification.bigIcon)
				.setSmallIcon(notification.smallIcon)
				.setAutoCancel(true);

			AndroidNotifications.scheduleNotification(builder.build());
		}
	}
}
