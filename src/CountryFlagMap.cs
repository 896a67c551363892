using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// The countries, in the order the country drop-down lists them.
    /// </summary>
    public class CountryFlagMap : ScriptableObject
    {
        public List<CountryFlagDefinition> countriesConfig;
    }
}
