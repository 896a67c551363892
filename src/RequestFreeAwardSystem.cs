/*
 * Spends one free award when the RequestFreeAward flag is raised. If the counter is above zero, it
 * is decremented, an award alert is queued and the alert queue is marked dirty. The request flag
 * is then cleared either way.
 */
using System.Collections.Generic;
using Entitas;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    class RequestFreeAwardSystem : ReactiveSystem<MetaEntity>
    {
        private Contexts _contexts;
        private GameConfig _config;

        public RequestFreeAwardSystem(Contexts contexts, GameConfig gameConfig) : base(contexts.meta)
        {
            _contexts = contexts;
            _config = gameConfig;
        }

        protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context)
        {
            return context.CreateCollector(MetaMatcher.RequestFreeAward.Added());
        }

        protected override bool Filter(MetaEntity entity)
        {
            return entity.flagRequestFreeAward;
        }

        protected override void Execute(List<MetaEntity> entities)
        {
            int counter = _contexts.meta.freeAwardsCounter.value;
            if (counter > 0)
            {
                counter = Mathf.Max(0, counter - 1);
                UpdateFreeAwardsValues(counter);

                Manager<AlertManager>.Instance.EnqueueAlert(new AwardsPack("RewardedAward"));
                _contexts.meta.flagAlertQueueDirty = true;
            }

            // The flag is cleared even when no award was left, so a request made at zero is
            // dropped; the next request sets the flag again and triggers this system anew.
            Contexts.sharedInstance.meta.flagRequestFreeAward = false;
        }

        private void UpdateFreeAwardsValues(int counter)
        {
            // The stored value is checked before ReplaceFreeAwardsCounter runs, so the refill
            // clock restarts only when an award leaves a full stock. With a maximum of 3, going
            // from 3 to 2 resets the time, while 2 to 1 does not.
            if (_contexts.meta.freeAwardsCounter.value == _config.freeAwardsConfig.maxNumberOfAwards)
            {
                _contexts.meta.ReplaceFreeAwardsAddedTime(UnbiasedTime.Instance.Now());
            }

            _contexts.meta.ReplaceFreeAwardsCounter(counter);
        }
    }
}
