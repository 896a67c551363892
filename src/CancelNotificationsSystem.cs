/*
 * Reacts when the cancel flag is set on the meta context. It cancels each notification listed in
 * the game config by its id and then clears the flag. Clearing the flag lets a later set trigger
 * the system again.
 */
using System.Collections.Generic;
using Area730.Notifications;
using Entitas;

namespace Zalvevex
{
    public class CancelNotificationsSystem : ReactiveSystem<MetaEntity>
    {
	    private readonly Contexts _contexts;
	    private readonly NotificationConfig _config;

	    public CancelNotificationsSystem(Contexts contexts, GameConfig config) : base(contexts.meta)
	    {
		    _config = config.notificationConfig;
		    _contexts = contexts;
	    }

	    /// <summary>
	    /// The collector picks up entities that gain the cancel flag.
	    /// </summary>
	    protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context)
	    {
		    return context.CreateCollector(MetaMatcher.CancelNotifications);
	    }

	    /// <summary>
	    /// Filter rechecks the flag, so entities that lost it before Execute ran are skipped.
	    /// </summary>
	    protected override bool Filter(MetaEntity entity)
	    {
		    return entity.flagCancelNotifications;
	    }

	    protected override void Execute(List<MetaEntity> entities)
	    {
		    foreach (Notification notification in _config.notificationConfig)
		    {
			    AndroidNotifications.cancelNotification(notification.id);
		    }

		    // The flag is reset even if the config list is empty.
		    _contexts.meta.flagCancelNotifications = false;
	    }
    }
}
