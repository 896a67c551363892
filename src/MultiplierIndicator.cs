/*
 * Shows a consumable item's level as stars, one per level, and as a label formatted from the text
 * authored on that label.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Zalvevex
{
    public class MultiplierIndicator : MonoBehaviour
    {
        public List<GameObject> starIcons;
        public TextMeshProUGUI text;
        public string itemId;

        private ConsumableItem _item;
        private string _labelFormat;

        void Awake()
        {
            _item = ConsumableManager.GetItemById(itemId);
            // The subscription lasts for the object's whole lifetime, so level changes refresh it
            // even while it is disabled.
            _item.LevelChanged += HandleLevelChange;

            _labelFormat = text.text;
        }

        void OnDestroy()
        {
            _item.LevelChanged -= HandleLevelChange;
        }

        void OnEnable()
        {
            Refresh();
        }

        void HandleLevelChange()
        {
            Refresh();
        }

        void Refresh()
        {
            for (int i = 0; i < starIcons.Count; i++)
            {
                starIcons[i].SetActive((i < _item.Level));
            }

            if(_item.Level < 1)
            {
                // At level 0 the label is hidden.
                text.enabled = false;
            }
            else
            {
                text.enabled = true;
                // The authored text is used as the format string; at level 2, {0} receives 3.
                text.text = string.Format(_labelFormat, _item.Level + 1);
            }
        }
    }
}
