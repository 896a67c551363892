using System;
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Power-ups: the items are the ConsumableItem components in the scene, and the number the
    /// player holds of each id is kept in the save store. Consuming one uses it up and raises the
    /// item's level.
    /// </summary>
    public static class ConsumableManager
    {
        /// <summary>
        /// Storage key prefix of the counts, followed by the item id.
        /// </summary>
        private const string COUNT_KEY = "elmevex.consumable.";

        public static event Action<string> Added = delegate { };
        public static event Action<string> Consumed = delegate { };

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            Added = delegate { };
            Consumed = delegate { };
        }

        public static List<ConsumableItem> Items
        {
            get { return new List<ConsumableItem>(UnityEngine.Object.FindObjectsOfType<ConsumableItem>()); }
        }

        /// <summary>
        /// Null when no item has the id.
        /// </summary>
        public static ConsumableItem GetItemById(string id)
        {
            return Items.Find(i => i.Id == id);
        }

        public static int ItemCount(string id)
        {
            return PersistentStorage.GetInt(COUNT_KEY + id, 0);
        }

        public static void AddItem(string id)
        {
            AddItems(id, 1);
        }

        /// <summary>
        /// Buys count items at the discounted price; false, with nothing added, when the player
        /// cannot pay.
        /// </summary>
        public static bool BuyItem(string id, int count, float discount)
        {
            var item = GetItemById(id);
            if (item == null || !CurrencyManager.MakePurchase(CurrencyManager.DiscountedPrice(item.Price, count, discount)))
            {
                return false;
            }
            AddItems(id, count);
            return true;
        }

        /// <summary>
        /// Uses up one held item and raises its level; does nothing when none is held or the item
        /// is already at ConsumableItem.maxLevel.
        /// </summary>
        public static void ConsumeItem(string id)
        {
            var item = GetItemById(id);
            if (item == null || ItemCount(id) < 1 || item.Level >= ConsumableItem.maxLevel)
            {
                return;
            }
            PersistentStorage.SetInt(COUNT_KEY + id, ItemCount(id) - 1);
            item.Consume();
            Consumed(id);
        }

        internal static void AddItems(string id, int count)
        {
            PersistentStorage.SetInt(COUNT_KEY + id, ItemCount(id) + count);
            Added(id);
        }
    }
}
