/*
 * Represents a cost in coins and gems, checked against CurrencyManager's balances; a price is
 * affordable when neither balance is below its amount, so an exact balance counts.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public struct Price
	{
		public bool IsAffordable
		{
			get
			{
				return !(CurrencyManager.Coins < coins) && !(CurrencyManager.Gems < gems);
			}
		}

		public static Price Free
		{
			get
			{
				return new Price
				{
					coins = 0,
					gems = 0
				};
			}
		}

		public bool IsFree
		{
			get
			{
				return (coins == 0) && (gems == 0);
			}
		}

		public int coins;
		public int gems;

		/// <summary>
		/// Scales both amounts: 3 * {coins 5, gems 2} gives {15, 6}.
		/// </summary>
		public static Price operator *(int val, Price aPrice)
		{
			return new Price
			{
				coins = aPrice.coins * val,
				gems  = aPrice.gems  * val
			};
		}
	}
}
