/*
 * Bundles the notification systems into one feature, each built from the same shared Contexts and
 * added in a fixed sequence: initialization, state, state listener, then registration.
 */
using Entitas;
using Security;

namespace Zalvevex
{
    public class NotificationCoreSystem : InjectableFeature
    {
        public NotificationCoreSystem(Contexts contexts, GameConfig config)
        {
            Add(new InitNotificationSystem(contexts));
            Add(new NotificationStateSystem(contexts));
            Add(new NotificationStateListenerSystem(contexts));
            Add(new RegisterForNotificationSystem(contexts));
        }
    }
}
