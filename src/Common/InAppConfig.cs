namespace Zalvevex.Common
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Definition of one InApp purchase
    /// </summary>
    [Serializable]
    public class InAppDefinition
    {
        [Tooltip("User friendly name - for inspectors")]
        public string name;
        [Tooltip("Editor only helper")]
        public int suggestedPrice;
        [Tooltip("Product id for this InApp purchase")]
        public string productId;
        [Tooltip("Consumable products can be purchased many times (coin sacks); Non-consumables are bought once (remove ads)")]
        public bool isConsumable;
    }

    /// <summary>
    /// Config for all InApp declarations.
    /// This config keeps the product ids, and some metadata.
    /// It can be used by product and game logic scripts to identify purchases
    /// </summary>
    public class InAppConfig : ScriptableObject
    {
        /// <summary>
        /// List edited in the inspector. Lookups go through the map below.
        /// </summary>
        public List<InAppDefinition> inAppConfig = new List<InAppDefinition>();
        private Dictionary<string, InAppDefinition> _inAppConfigMap = new Dictionary<string, InAppDefinition>();

        public void Init()
        {
            foreach (InAppDefinition def in inAppConfig)
            {
                // When product ids repeat, the later entry replaces the earlier one.
                _inAppConfigMap[def.productId] = def;
            }
        }

        /// <summary>
        /// Rebuilds the map on every call. An unknown id throws KeyNotFoundException.
        /// </summary>
        public InAppDefinition GetById(string productId)
        {
            Init();
            return _inAppConfigMap[productId];
        }
    }

    public class InAppIdAttribute : PropertyAttribute
    {
        public string label;
    }
}
