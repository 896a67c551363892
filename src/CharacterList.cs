/*
 * Lists appearance sets in a cycling list, sorted by localized name, and equips the chosen set
 * whenever the selection changes. When bodyOnly is set, only the set's body is equipped. Every
 * change then plays a cloth animation on the KickerController. On enable the list reloads and
 * selects the set whose body matches the currently equipped body item.
 */
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex
{
    public class CharacterList : CycleList<AppearanceSet>
    {
        [SerializeField]
        protected bool bodyOnly;

        private void HandleItemEquipped(AppearanceAsset obj)
        {
            if (obj != Selected.body)
            {
                Refresh();
            }
        }

        protected override string GetLabel(AppearanceSet element)
        {
            return element.LocalizedName;
        }

        void OnEnable()
        {
            Refresh();
            // Refresh runs first so that Elements holds the sets being searched.
            SetSelected(Elements.FindIndex(e => e.body == Manager<AppearanceManager>.Instance.EquippedItem(AppearanceAsset.AssetCategory.Body)), true);
        }

        public void Refresh()
        {
            LoadView(from set in Manager<AppearanceManager>.Instance.Config.DefaultSets
                     orderby set.LocalizedName
                     select set);
        }

        protected override void OnSelectionChanged(AppearanceSet prev, AppearanceSet current)
        {
            base.OnSelectionChanged(prev, current);
            if (bodyOnly)
            {
                Manager<AppearanceManager>.Instance.Equip(current.body);
            }
            else
            {
                current.Equip();
            }
            Manager<KickerController>.Instance.TriggerClothAnimation();
        }
    }
}
