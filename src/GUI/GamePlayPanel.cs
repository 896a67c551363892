/*
 * A panel that, on each open, raises the static GameplayOpened event with itself and then notifies
 * every entry in its own event queue, which is created in Initialize.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using System;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class GamePlayPanel : Panel
    {
        private EventChainQueue _openedQueue;

        public EventChainQueue OpenedQueue
        {
            get { return _openedQueue; }
        }

        /// <summary>
        /// Starts with an empty handler so Invoke never meets a null delegate. It hides the base
        /// member of the same name.
        /// </summary>
        public new static event Action<GamePlayPanel> GameplayOpened = a => { };
        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);
            _openedQueue = new EventChainQueue();
        }

        public override void OnOpen()
        {
            base.OnOpen();

            RaiseOpened();
            _openedQueue.NotifyAll(null);
        }

        protected new void RaiseOpened()
        {
            GameplayOpened.Invoke(this);
        }

        /// <summary>
        /// A new play session starts without the listeners of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetState()
        {
            GameplayOpened = a => { };
        }
    }
}
