/*
 * Specialises DropDownPanel for country flag entries shown as Buttons and adds nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class CountryDropDownPanel : DropDownPanel<CountryFlagDefinition, Button>
    {
    }
}
