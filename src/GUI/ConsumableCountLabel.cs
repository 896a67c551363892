/*
 * Shows the owned count of the item named by consumableId, refreshing on enable and whenever an
 * item with that same id is added or consumed.
 */
using DG.Tweening;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class ConsumableCountLabel : MonoBehaviour
    {
        public string consumableId;
        protected TMPro.TextMeshProUGUI label;

        protected void Awake()
        {
            // Passing true finds the label even on an inactive child.
            label = GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
            ConsumableManager.Added += ConsumableManager_Changed;
            ConsumableManager.Consumed += ConsumableManager_Changed;
        }

        void ConsumableManager_Changed(string itemId)
        {
            if (consumableId.Equals(itemId))
            {
                Refresh();
            }
        }

        protected void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            label.SetText(ConsumableManager.ItemCount(consumableId).ToString());
        }
    }
}
