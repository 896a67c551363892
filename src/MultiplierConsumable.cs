using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Score multiplier for the next round: each level taken multiplies a trick's points by one
    /// more (level 2 gives x3, as MultiplierIndicator shows it). The round's end uses it up.
    /// </summary>
    public class MultiplierConsumable : ConsumableItem
    {
        public override string Id
        {
            get { return "multiplier"; }
        }

        void Start()
        {
            RoundManager.Finished.Add(HandleRoundFinished);
        }

        public override void Consume()
        {
            base.Consume();
            var round = Manager<RoundManager>.Instance;
            round.RemoveScoreMultiplyCallback(Multiply);
            round.AddScoreMultiplyCallback(Multiply);
        }

        private int Multiply(TrickScore trickScore)
        {
            return Level + 1;
        }

        private void HandleRoundFinished()
        {
            Manager<RoundManager>.Instance.RemoveScoreMultiplyCallback(Multiply);
            Level = 0;
        }
    }
}
