/*
 * A price table asset, loaded once from the Resources asset named PriceConfig and looked up by
 * item id through static methods. Each lookup scans the entry list and takes the first entry with
 * that id. An unknown id gives Price.Free, sorting bucket 0 and not hidden. The class also
 * converts a zone's coin total into a gem cost for unlocking it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex {
	public class PriceConfig : ScriptableObject {
		[Serializable]
		public class Entry {
			public string itemId;
			public Price price;
			public bool isHidden;
			public int sortingBucket;
		};

		public const float gem2coinExchange = 25f;
		public const int gemsPerLevel = 50;

		[SerializeField]
		protected List<Entry> _config;

		private static PriceConfig _instance;
		protected static PriceConfig Instance {
			get {
				if (_instance == null) {
					_instance = Resources.Load<PriceConfig>("PriceConfig");
				}
				return _instance;
			}
		}

		public static Price GetPrice(Item item) {
			return GetPrice(item.ItemId);
		}

		public static Price GetPrice(string itemId) {
			var entry = Instance._config.Find((i) => { return i.itemId == itemId;  });
			return entry != null ? entry.price : Price.Free;
		}

		public static int GetSortingBucket(Item item) {
			return GetSortingBucket(item.ItemId);
		}

		public static int GetSortingBucket(string itemId) {
			var entry = Instance._config.Find((i) => { return i.itemId == itemId; });
			return entry != null ? entry.sortingBucket : 0;
		}

		public static bool IsHidden(string itemId) {
			var entry = Instance._config.Find((i) => { return i.itemId == itemId; });
			return entry != null ? entry.isHidden : false;
		}

		public void SetConfig(List<Entry> config) {
			_config = config;
		}

		/// <summary>
		/// Formula for set of zone: (1.5 gems for each 25 coins) + 50 * level.
		/// </summary>
		/// <returns>The cost in gems to unlock a set.</returns>
		/// <param name="coins">The total coin amount for shop items in zone.</param>
		public static int CoinsToGems(int coins, int numLevels) {
			// Example: 100 coins and 2 levels give 100 / 25 * 1.5 = 6, rounded, plus 2 * 50 = 106
			// gems. A negative level count adds nothing.
			var exact = coins / gem2coinExchange * 1.5f;
			return Mathf.RoundToInt(exact) + Mathf.Max(0, numLevels) * gemsPerLevel;
		}
	}
}
