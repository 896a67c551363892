/*
 * Rebuilds the scrolled list of purchase buttons from ConsumableManager.Items each time the list
 * is enabled.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class ConsumablesPurchaseList : ScrolledList<ConsumableItem, ConsumablePurchaseButton>
    {
        void OnEnable()
        {
            LoadView(ConsumableManager.Items);
        }
    }
}
