/*
 * Buff that may earn a coin on each trick, saves those coins during a round and pays them out when
 * the round finishes. Activate and Deactivate add and remove the same three round handlers as a
 * pair.
 */
namespace Zalvevex
{
    using UnityEngine;

    public class CoinBuff : BuffBase
    {
        private float _chance;
        private int _coinsToAdd;

        public CoinBuff(float chance)
        {
            _chance = chance;
        }

        /// <summary>
        /// Starts with an empty handler, so invoking it needs no null check.
        /// </summary>
        public static event System.Action CoinAwarded = () => { };

        public override void Activate()
        {
            RoundManager.TrickMade.Add(HandleTrickMade);
            RoundManager.Started.Add(HandleRoundStart);
            RoundManager.Finished.Add(HandleRoundFinish);
        }

        private void HandleRoundFinish()
        {
            CurrencyManager.AddCoins(_coinsToAdd);
            _coinsToAdd = 0;
        }

        private void HandleRoundStart()
        {
            _coinsToAdd = 0;
        }

        public override void Deactivate()
        {
            RoundManager.TrickMade.Remove(HandleTrickMade);
            RoundManager.Started.Remove(HandleRoundStart);
            RoundManager.Finished.Remove(HandleRoundFinish);    
        }

        private void HandleTrickMade(RoundManager.TrickMadeData data)
        {
            // The odds scale with trick points: chance 0.1 and 3 points give 0.3, and once the
            // product reaches 1 a coin is always added.
            if (Random.value <= _chance * data.points)
            {
                _coinsToAdd++;
                CoinAwarded();
            }
        }

        public override float Value
        {
            get { return _chance; }
        }
    }
}
