using System;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// A running quest. Init hooks it to the game events it follows and RemoveHandlers unhooks it;
    /// the quest calls Completed once its goal is met. Subclasses keep their progress in serialized
    /// fields, so a quest saved and loaded again goes on where it was.
    /// </summary>
    [Serializable]
    public abstract class QuestImplementation
    {
        [SerializeField]
        protected QuestSpecification _specification;

        public QuestSpecification Specification
        {
            get { return _specification; }
        }

        public virtual void Init(QuestSpecification specification)
        {
            _specification = specification;
        }

        public virtual void RemoveHandlers()
        {
        }

        public virtual int GoalProgress
        {
            get { return 1; }
        }

        public virtual int CurrentProgress
        {
            get { return 0; }
        }

        /// <summary>
        /// Ends the quest: the quest manager removes it and unhooks it.
        /// </summary>
        protected virtual void Completed()
        {
            Manager<QuestManager>.Instance.RemoveQuest(this);
        }

        /// <summary>
        /// The localized description, a format string when the quest has a goal to show.
        /// </summary>
        public override string ToString()
        {
            return LocalizationManager.GetLocalizedText(_specification.description);
        }
    }
}
