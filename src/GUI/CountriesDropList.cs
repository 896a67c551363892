/*
 * A scrolled list of Button items built from the country flag configuration.
 */
using UnityEngine;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class CountriesDropList : ScrolledList<CountryFlagDefinition, Button>
    {
        public CountryFlagMap countriesConfig;

        public override void Init()
        {
            // Base initialisation runs before the entries are loaded.
            base.Init();
            LoadView(countriesConfig.countriesConfig);
        }
    }
}
