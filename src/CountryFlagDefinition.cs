using System;
using Zalvevex.Common.PropertyDrawers;
using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// A country as the drop-down lists it: its name and the Resources path of its flag.
    /// </summary>
    [Serializable]
    public class CountryFlagDefinition
    {
        public string countryName;
        [Resource(typeof(Sprite))]
        public string flag;

        /// <summary>
        /// The flag is loaded when a row shows it, so the map does not hold every flag at once.
        /// </summary>
        public Sprite GetFlagSprite()
        {
            return Resources.Load<Sprite>(flag);
        }
    }
}
