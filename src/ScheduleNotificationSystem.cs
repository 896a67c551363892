/*
 * Schedules a FreeAwards notification whenever the free-awards counter is added or replaced, for
 * the moment the next award should be earned.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using Zenject;

namespace Zalvevex
{
    class ScheduleNotificationSystem : ReactiveSystem<MetaEntity>
    {
        private Contexts _contexts;
        private GameConfig _config;

        /// <summary>
        /// Zenject fills this field after construction, so injection must happen before the system
        /// first executes.
        /// </summary>
        [Inject]
        private NotificationService _service;

        public ScheduleNotificationSystem(Contexts contexts, GameConfig gameConfig) : base(contexts.meta)
        {
            _contexts = contexts;
            _config = gameConfig;
        }

        protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context)
        {
            return context.CreateCollector(MetaMatcher.FreeAwardsCounter.Added());
        }

        protected override bool Filter(MetaEntity entity)
        {
            return entity.hasFreeAwardsCounter;
        }

        protected override void Execute(List<MetaEntity> entities)
        {
            // The due time is the last added time plus the configured period in seconds; for
            // example, 12:00:00 plus 3600 gives 13:00:00. freeAwardsAddedTime must already exist
            // on the context.
            DateTime time = _contexts.meta.freeAwardsAddedTime.value.AddSeconds(_config.freeAwardsConfig.periodRequiredToAddOneAward);
            _service.ScheduleNotification(time, "FreeAwards", default(DateTime));
        }
    }
}
