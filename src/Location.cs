/*
 * Describes one location the player can own, with its subscene, sort order and a tag passed on to
 * subscene loading. The default location becomes owned on initialization, and sorting puts owned
 * locations first, then ascending order.
 */
using System;
using UnityEngine;

namespace Zalvevex
{
    [System.Serializable]
    public class Location : DurableItem, IComparable<Location>
    {
        public string id;
        public string scene;
        public int order;
        public string odrTag;

        public const int unlockGemPrice = 200;

        public override void Initialize()
        {
            base.Initialize();
            
            if (LocationManager.DefaultLocation == this)
                SetOwned(true);
        }

        public override string LocalizedName
        {
            get
            {
                return Common.LocalizationManager.GetLocalizedText("Location_" + id);
            }
        }

        public override string ItemId
        {
            get
            {
                return id;
            }
        }

        public int CompareTo(Location other)
        {
            // Comparing the other location's ownership to this one reverses the usual order, so
            // owned (true) sorts before unowned.
            int res = other.IsOwned.CompareTo(IsOwned);
            if (res != 0)
                return res;
            return this.order.CompareTo(other.order);
        }
    }
}
