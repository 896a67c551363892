using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Extra lives. Each level taken lets the round go on after one miss that would have ended it;
    /// spending a life lowers the level and raises LifeLost.
    /// </summary>
    public class LifeConsumable : ConsumableItem
    {
        public static event Action<LifeConsumable> LifeLost = delegate { };

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            LifeLost = delegate { };
        }

        public override string Id
        {
            get { return "life"; }
        }

        public override void Consume()
        {
            base.Consume();
            Manager<RoundManager>.Instance.SetMissedTrickHandler(HandleMissedTrick);
        }

        /// <summary>
        /// A miss that the focus meter forgives costs no life; any other miss takes a life while
        /// one is left, and ends the round when none is.
        /// </summary>
        private bool HandleMissedTrick(FailReason reason)
        {
            if (!FocusManager.MissedTrickHandler(reason))
            {
                return false;
            }
            if (Level < 1)
            {
                return true;
            }
            Level--;
            LifeLost(this);
            return false;
        }
    }
}
