/*
 * Runs queued events one after another, and each event gets a callback that must be called before
 * the next one starts. NotifyAll takes the front event until the queue is empty, then runs its own
 * callback.
 */
using System.Collections.Generic;
using System;

using Zalvevex.Common;

namespace Zalvevex.Common
{
    public class EventChainQueue
    {
        public delegate void ChainedEvent(Action completed);

        List<ChainedEvent> _queue;
        public EventChainQueue()
        {
            _queue = new List<ChainedEvent>();
        }
        public void Enqueue(ChainedEvent evt)
        {
            _queue.Add(evt);
        }
        public void Push(ChainedEvent evt)
        {
            _queue.Insert(0, evt);
        }
        public void NotifyAll(Action completed = null)
        {
            if (_queue.Count > 0)
                Notify(() =>
                {
                    NotifyAll(completed);
                });
            else if (completed != null)
                completed();
        }

        protected ChainedEvent Notify(Action notifyNext = null)
        {
            if (_queue.Count > 0)
            {
                // The event is removed before it runs, so an event that pushes or enqueues more
                // work finds its own entry already gone.
                ChainedEvent evt = _queue[0];
                _queue.RemoveAt(0);
                evt(notifyNext);
                return evt;
            }
            else
                return null;
        }
    }
}
