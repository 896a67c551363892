using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// Longer frenzy for the next round: each level taken adds a third of the base frenzy
    /// duration, so the top level doubles it (FocusGUI draws the frenzy timers to that length).
    /// The round's end uses it up.
    /// </summary>
    public class FocusConsumable : ConsumableItem
    {
        public override string Id
        {
            get { return "focus"; }
        }

        void Start()
        {
            RoundManager.Finished.Add(HandleRoundFinished);
        }

        public override void Consume()
        {
            base.Consume();
            FocusManager.RemoveFrenzyTimeCallback(ExtraFrenzyTime);
            FocusManager.RegisterFrenzyTimeCallback(ExtraFrenzyTime);
        }

        private float ExtraFrenzyTime()
        {
            return FocusManager.BaseFrenzyDuration * Level / maxLevel;
        }

        private void HandleRoundFinished()
        {
            FocusManager.RemoveFrenzyTimeCallback(ExtraFrenzyTime);
            Level = 0;
        }
    }
}
