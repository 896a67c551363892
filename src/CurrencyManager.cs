using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// The player's coins and gems, kept in the save store. Every change raises ValueCanged with the
    /// balances before and after it.
    /// </summary>
    public static class CurrencyManager
    {
        /// <summary>
        /// Storage keys of the balances; changing them loses saved money.
        /// </summary>
        private const string COINS_KEY = "elmevex.currency.coins";
        private const string GEMS_KEY = "elmevex.currency.gems";

        public static event Action<CurrencyChangedData> ValueCanged = delegate { };

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            ValueCanged = delegate { };
        }

        public static int Coins
        {
            get { return PersistentStorage.GetInt(COINS_KEY, 0); }
        }

        public static int Gems
        {
            get { return PersistentStorage.GetInt(GEMS_KEY, 0); }
        }

        public static void AddCoins(int amount)
        {
            Change(amount, 0);
        }

        public static void AddGems(int amount, GainSource source = GainSource.Default)
        {
            Change(0, amount);
        }

        /// <summary>
        /// Takes the price from both balances when both cover it; otherwise nothing is taken and
        /// the result is false.
        /// </summary>
        public static bool MakePurchase(Price price)
        {
            if (!price.IsAffordable)
            {
                return false;
            }
            Change(-price.coins, -price.gems);
            return true;
        }

        /// <summary>
        /// The price of count items with the factor applied, rounded to whole coins and gems:
        /// 10 items of 50 coins at 0.8 cost 400 coins.
        /// </summary>
        public static Price DiscountedPrice(Price price, int count, float discount)
        {
            var total = count * price;
            return new Price
            {
                coins = Mathf.RoundToInt(total.coins * discount),
                gems = Mathf.RoundToInt(total.gems * discount)
            };
        }

        private static void Change(int coins, int gems)
        {
            var data = new CurrencyChangedData
            {
                prevCoins = Coins,
                prevGems = Gems
            };
            PersistentStorage.SetInt(COINS_KEY, data.prevCoins + coins);
            PersistentStorage.SetInt(GEMS_KEY, data.prevGems + gems);
            data.coins = Coins;
            data.gems = Gems;
            ValueCanged(data);
        }
    }
}
