/*
 * An award that credits coins when shown and then starts a single-award splash animation. Players
 * who made a micropayment get two or three times the amount, depending on a remote-config flag. A
 * flag records which multiplier applied, so the description shows the multiplied figure. Double
 * and Tripple add one or two extra amounts on top of a base already credited.
 */
using UnityEngine;
using System;

namespace Zalvevex
{
    [Serializable]
    public class CoinsAward : Award
    {
        public CoinsAward(string reason) : base( reason ) { }
        public CoinsAward(int points, string reason) : base( reason ) { amount = points; }

        [SerializeField]
        public int amount = 100;
        private bool _isDoubled = false;
        private bool _isTrippled = false;

        public override void Show(Action callback = null)
        {
            // apply micropayment buff
            if (Common.Manager<Common.RemoveAdsManager>.Instance.MicropaymentPurchased)
            {
                if (Common.Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier)
                {
                    _isTrippled = true;
                    // With amount 100 and the remote flag on, 300 coins are credited at once and
                    // the description shows 300. With the flag off, 200 are credited.
                    CurrencyManager.AddCoins(3 * amount);
                }
                else
                {
                    _isDoubled = true;
                    CurrencyManager.AddCoins(2 * amount);
                }
            }
            else
                CurrencyManager.AddCoins(amount);

            SplashAnimation<Award>.CreateAndStart<OneAwardAnimation>(ShrekinhioAlertManager.Instance.oneAwardAnimationPrefab, this, callback);
        }

        public override void Double()
        {
            _isDoubled = true;
            // Credits one extra amount on top of the base from Show, making twice the amount in
            // total.
            CurrencyManager.AddCoins(amount);
        }

        public override void Tripple()
        {
            _isTrippled = true;
            CurrencyManager.AddCoins(2 * amount);
        }

        public override string ToString()
        {
            return LocalizedDescription;
        }

        public override string LocalizedDescription
        {
            get
            {
                // When both flags are set, the doubled figure is shown.
                return String.Format(base.LocalizedDescription, _isDoubled ? amount * 2 : 
                    _isTrippled ? amount * 3 : amount);
            }
        }
    }
}
