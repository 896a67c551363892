/*
 * Keeps a text label in step with one of CurrencyManager's balances, subscribing to its
 * ValueCanged event from Awake to OnDestroy. On each change it redraws the number. When this
 * label's currency went up and an AddCurrencyAnimation sits on the same object, it also plays the
 * gain from the static click source shared by all labels.
 */
using TMPro;
using UnityEngine;
using Zalvevex.GUI;

namespace Zalvevex
{
    /// <summary>
    /// Shows the coin or gem balance and follows its changes; a gain flies in from the last click
    /// source set, which is used once.
    /// </summary>
    public class CurrencyLabel : MonoBehaviour
    {
        public enum Currency { Coins, Gems }

        [SerializeField]
        protected Currency _currency;

        [SerializeField]
        protected TextMeshProUGUI _label;

        private AddCurrencyAnimation _animation;

        private static Transform _clickSource;

        public static void SetClickSource(Transform clickSource)
        {
            _clickSource = clickSource;
        }

        private void Awake()
        {
            _animation = GetComponent<AddCurrencyAnimation>();
            CurrencyManager.ValueCanged += HandleValueChanged;
            Refresh();
        }

        private void OnDestroy()
        {
            CurrencyManager.ValueCanged -= HandleValueChanged;
        }

        private void HandleValueChanged(CurrencyChangedData data)
        {
            // Example: prevCoins 100 and coins 130 give a gain of 30. Spending gives a negative
            // gain, which only refreshes the label.
            int gain = _currency == Currency.Coins ? data.coins - data.prevCoins : data.gems - data.prevGems;
            if (gain > 0 && _animation != null)
            {
                _animation.Show(gain, _clickSource);
                // The first label to animate a gain takes the source, and any later gain without a
                // new SetClickSource is passed null.
                _clickSource = null;
            }
            Refresh();
        }

        private void Refresh()
        {
            _label.text = (_currency == Currency.Coins ? CurrencyManager.Coins : CurrencyManager.Gems).ToString();
        }
    }
}
