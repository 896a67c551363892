/*
 * Quest completed by a run of consecutive successful tricks. Each trick made extends the run, a
 * missed trick resets it, and the longest run seen is reported as progress. The required length
 * comes from the specification parameter when that parses as a positive integer.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    [System.Serializable]
    class QuestCombo : QuestWithAwardImplementation
    {
        [SerializeField]
        protected int _tricksRequired;
        protected int _tricksMade = 0;
        [SerializeField]
        protected int _record = 0;

        public override void Init(QuestSpecification specification)
        {
            base.Init(specification);

            int tricksRequired;
            // A missing, non-numeric or non-positive parameter leaves the serialized
            // _tricksRequired unchanged.
            if (specification.param != null && int.TryParse(specification.param, out tricksRequired) && tricksRequired > 0)
                _tricksRequired = tricksRequired;

            RoundManager.TrickMade.Add(RoundManager_TrickMade);
            RoundManager.TrickMissed.Add(RoundManager_TrickMissed);
        }

        public override void RemoveHandlers()
        {
            base.RemoveHandlers();
            
            RoundManager.TrickMade.Remove(RoundManager_TrickMade);
            RoundManager.TrickMissed.Remove(RoundManager_TrickMissed);
        }

        void RoundManager_TrickMissed(FailReason obj)
        {
            _tricksMade = 0;
        }

        void RoundManager_TrickMade(RoundManager.TrickMadeData data)
        {
            _tricksMade ++;
            
            if (_tricksMade > _record)
                _record = _tricksMade;

            // Completed is called again on every further trick while the run stays at or above the
            // goal.
            if (_tricksMade >= _tricksRequired)
				Completed();
        }

        public override int GoalProgress
        {
            get { return _tricksRequired; }
        }

        public override int CurrentProgress
        {
            get { return _record; }
        }

        public override string ToString()
        {
            return string.Format(base.ToString(), _tricksRequired);
        }
    }
}
