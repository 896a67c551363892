/*
 * Quest that counts tricks made while CheckConditions holds (by default, while the mode is an
 * EndlessMode) and completes when the count reaches the required number. On each mode change the
 * trick handler is detached and then re-attached only if the conditions hold. Subclasses can
 * override CheckConditions.
 */
using Zalvevex;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    [System.Serializable]
    public class QuestEndless : QuestWithAwardImplementation
    {
        [SerializeField]
        protected int _tricksCounter = 0;
        [SerializeField]
        protected int _tricksRequired = 1;

        public override void Init(QuestSpecification specification)
        {
            base.Init(specification);

            // A missing, non-numeric or non-positive parameter keeps the serialized default of 1.
            int tricksRequired = _tricksRequired;
            if (specification.param != null && int.TryParse(specification.param, out tricksRequired) && tricksRequired > 0)
                _tricksRequired = tricksRequired;

            GameModeManager.ModeChanged += GameModeManager_ModeChanged;
        }

        protected virtual bool CheckConditions()
        {
            return GameModeManager.CurrentMode is EndlessMode;
        }

        void GameModeManager_ModeChanged(Zalvevex.GameMode prevMode, Zalvevex.GameMode nextMode)
        {
            RoundManager.TrickMade.Remove(RoundManager_TrickMade);
            if (CheckConditions())
                RoundManager.TrickMade.Add(RoundManager_TrickMade);
        }

        void RoundManager_TrickMade(RoundManager.TrickMadeData data)
        {
            // Because the test is equality, Completed fires once, when the counter first reaches
            // the goal; later tricks keep counting past it.
            if (++_tricksCounter == _tricksRequired)
                Completed();
        }

        public override void RemoveHandlers()
        {
            GameModeManager.ModeChanged -= GameModeManager_ModeChanged;
            RoundManager.TrickMade.Remove(RoundManager_TrickMade);
        }

        public override int CurrentProgress
        {
            get { return _tricksCounter; }
        }

        public override int GoalProgress
        {
            get { return _tricksRequired; }
        }

        public override string ToString()
        {
            return string.Format(base.ToString(), _tricksRequired);
        }
    }
}
