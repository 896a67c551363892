/*
 * Holds the catalogue of appearance assets and the starting outfits. Initialize loads every
 * AppearanceAsset from the Bodies, Feet, Hair, Legs and Torso resource folders, runs Init on each,
 * and then marks every piece of each starting set as owned. Items is null until Initialize runs.
 * The default-set properties filter the starting sets by IsMale, and GetDefault picks one piece of
 * the first matching set by category.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zalvevex
{
    public class AppearanceConfig : ScriptableObject
    {
        /// <summary>
        /// Filled in the inspector. Initialize calls SetOwned on all five pieces of each set, so
        /// every set needs body, torso, legs, feet and hair assigned.
        /// </summary>
        [SerializeField]
        public List<AppearanceSet>              _startingSets;

        private List<AppearanceAsset>           _items;

        public List<AppearanceAsset>            Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Returns the first item whose Id matches, or null if none does. It relies on Init having
        /// given each item its id.
        /// </summary>
        public AppearanceAsset                  GetItemById(string id)
        {
            return _items.Find(item => item.Id == id);
        }

        public void                             Initialize()
        {
            _items = new List<AppearanceAsset>();
            _items.AddRange(Resources.LoadAll<AppearanceAsset>("Bodies/"));
            _items.AddRange(Resources.LoadAll<AppearanceAsset>("Feet/"));
            _items.AddRange(Resources.LoadAll<AppearanceAsset>("Hair/"));
            _items.AddRange(Resources.LoadAll<AppearanceAsset>("Legs/"));
            _items.AddRange(Resources.LoadAll<AppearanceAsset>("Torso/"));

            // Init has to come before the ownership loop, because SetOwned works through the item
            // that Init creates.
            foreach (var item in _items)
            {
                item.Init();
            }

            foreach (var set in _startingSets)
            {
                set.body.SetOwned();
                set.torso.SetOwned();
                set.legs.SetOwned();
                set.feet.SetOwned();
                set.hair.SetOwned();
            }
        }

        /// <summary>
        /// First throws if no starting set is male; DefaultGirl likewise needs at least one female
        /// set.
        /// </summary>
        public AppearanceSet                    DefaultBoy
        {
            get { return _startingSets.Where(s => s.IsMale).First(); }
        }
        public AppearanceSet                    DefaultGirl
        {
            get { return _startingSets.Where(s => !s.IsMale).First(); }
        }

        public IEnumerable<AppearanceSet>       DefaultSets
        {
            get { return _startingSets; }
        }
        public IEnumerable<AppearanceSet>       DefaultBoys
        {
            get { return _startingSets.Where(s => s.IsMale); }
        }
        public IEnumerable<AppearanceSet>       DefaultGirls
        {
            get { return _startingSets.Where(s => !s.IsMale); }
        }

        /// <summary>
        /// Categories not listed return null.
        /// </summary>
        public AppearanceAsset                  GetDefault(bool isMale, AppearanceAsset.AssetCategory category)
        {
            var set = isMale ? DefaultBoy : DefaultGirl;

            switch (category)
            {
                case AppearanceAsset.AssetCategory.Body:
                    return set.body;
                case AppearanceAsset.AssetCategory.Feet:
                    return set.feet;
                case AppearanceAsset.AssetCategory.Hair:
                    return set.hair;
                case AppearanceAsset.AssetCategory.Legs:
                    return set.legs;
                case AppearanceAsset.AssetCategory.Torso:
                    return set.torso;
                default:
                    return null;
            }
        }
    }
}
