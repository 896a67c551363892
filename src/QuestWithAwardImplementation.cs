using System;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// A quest that queues a QuestDone alert with its award when completed. The award is the one
    /// its specification names.
    /// </summary>
    [Serializable]
    public abstract class QuestWithAwardImplementation : QuestImplementation
    {
        /// <summary>
        /// Only the first completion counts; later calls find the quest already gone.
        /// </summary>
        protected override void Completed()
        {
            if (!Manager<QuestManager>.Instance.RemoveQuest(this))
            {
                return;
            }
            var award = AwardUtils.CreateFromClassName(_specification.award, _specification.awardAmount, ToString());
            Manager<AlertManager>.Instance.EnqueueAlert(new QuestDone(this, award));
        }
    }
}
