/*
 * Holds the weighted award table for packs as a ScriptableObject loaded lazily from Resources.
 * Each entry names an award class, an amount and a relative probability.
 */
namespace Zalvevex
{
    using UnityEngine;
	using System.Collections.Generic;

    [System.Serializable]
    public class AwardsPackElement
    {
        [SerializeField]
        public string type;

        [SerializeField]
        public int amount;

        [SerializeField]
        public int probability;

        /// <summary>
        /// type must be a bare Zalvevex class name. The amount is used only if that class has an
        /// (int, string) constructor, and the result is null if the name does not resolve.
        /// </summary>
        public Award GetAward(string reason)
        {
            return AwardUtils.CreateFromClassName(type, amount, reason);
        }
    }
    
    public class AwardsPackConfig : ScriptableObject
    {
        [SerializeField]
        protected List<AwardsPackElement> _awards;

        static AwardsPackConfig _awardsPackConfig;
        public static AwardsPackConfig Instance
        {
            get 
            {     
                // The asset is loaded once and then cached. If it is missing, Load returns null
                // and every access tries again.
                if (_awardsPackConfig == null) 
                {
                    _awardsPackConfig = Resources.Load<AwardsPackConfig>("AwardsConfig");

                }
                
                return _awardsPackConfig;
            }
        }

        public List<AwardsPackElement> Awards
        {
            get
            {
                return _awards;
            }
        }
    }
}
