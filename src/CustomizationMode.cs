/*
 * Customization game mode. All its behaviour, including the static Instance, comes from
 * GameMode<CustomizationMode>.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Zalvevex.Common;

namespace Zalvevex
{
    public class CustomizationMode : GameMode<CustomizationMode>
    {
        public CustomizationMode()
        {
        }
    }
}
