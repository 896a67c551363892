/*
 * Pushes the free-awards counter to each entity holding a FreeAwardsListener whenever the meta
 * context's FreeAwardsCounter component is added or replaced. The listener group is built once in
 * the constructor, and Entitas keeps it current, so listeners registered later are still reached.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Zalvevex
{
    class NotifyListenersFreeAwardsCounterSystem : ReactiveSystem<MetaEntity>
    {
        private Contexts _contexts;
        private IGroup<MetaEntity> _listeners;

        public NotifyListenersFreeAwardsCounterSystem(Contexts contexts, GameConfig gameConfig) : base(contexts.meta)
        {
            _contexts = contexts;
            _listeners = _contexts.meta.GetGroup(MetaMatcher.FreeAwardsListener);
        }

        protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context)
        {
            return context.CreateCollector(MetaMatcher.FreeAwardsCounter.Added());
        }

        protected override bool Filter(MetaEntity entity)
        {
            return entity.hasFreeAwardsCounter;
        }

        /// <summary>
        /// The collected entities are ignored. The value is read once from the unique counter, so
        /// each listener gets a single call per run however many changes were collected.
        /// </summary>
        protected override void Execute(List<MetaEntity> entities)
        {
            var counter = _contexts.meta.freeAwardsCounter.value;
            var listeners = _listeners.GetEntities();
            foreach (var listener in listeners)
            {
                listener.freeAwardsListener.listener.FreeAwardsCounterUpdated(counter);
            }
        }
    }
}
