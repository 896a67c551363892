using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.GUI
{
    /// <summary>
    /// Cycles through the outfit pieces (hair, feet, legs, torso) that fit the avatar's sex; the
    /// body comes with the character list instead. The selected piece is put on as a preview, and
    /// an unowned one shows its price.
    /// </summary>
    public class AppearanceCylceList : CustomizationListBase<AppearanceAsset>
    {
        [SerializeField] protected BuyButton _buyButton;

        private List<AppearanceAsset> _equipped;

        public override bool IsOwned(AppearanceAsset element)
        {
            return element.IsOwned;
        }

        private void OnEnable()
        {
            Refresh();
            AppearanceManager.SexChanged += Refresh;
        }

        private void OnDisable()
        {
            AppearanceManager.SexChanged -= Refresh;
            DoClose();
        }

        private void Refresh()
        {
            var manager = Manager<AppearanceManager>.Instance;
            // Remembers the outfit worn now, so closing can take unbought previews off again.
            _equipped = new List<AppearanceAsset>(manager.EquippedItems);
            // Grouped by category, then by price bucket and name; unowned hidden pieces are left
            // out.
            LoadView(manager.Config.Items
                .Where(item => item.Category != AppearanceAsset.AssetCategory.Body && item.FitsSex(manager.IsMale))
                .Where(item => item.IsOwned || !PriceConfig.IsHidden(item.Id))
                .OrderBy(item => item.Category).ThenBy(item => item.SortingBucket)
                .ThenBy(item => item.LocalizedName));
            SetSelected(Elements.FindIndex(e => manager.EquippedItems.Contains(e)), true);
        }

        private void DoClose()
        {
            // Previews still unowned are swapped back for the pieces of the same category worn
            // when the list was last refreshed.
            if (_equipped != null)
            {
                foreach (AppearanceAsset preview in Manager<AppearanceManager>.Instance.EquippedItems.FindAll(i => !i.IsOwned))
                {
                    Manager<AppearanceManager>.Instance.Equip(_equipped.Find(e => e.Category == preview.Category));
                }
            }

            _equipped = null;
            _buyButton.Hide();
        }

        protected override string GetLabel(AppearanceAsset element)
        {
            return element.LocalizedName;
        }

        protected override void OnSelectionChanged(AppearanceAsset prev, AppearanceAsset current)
        {
            base.OnSelectionChanged(prev, current);

            // Only a preview until the piece is bought; DoClose reverts it if it is still unowned.
            Manager<AppearanceManager>.Instance.Equip(current);

            if (current.IsOwned)
            {
                _buyButton.Hide();
            }
            else
            {
                _buyButton.Show(current.Price, () => SetOwned(current));
            }
        }

        protected void SetOwned(AppearanceAsset item)
        {
            item.SetOwned();
            _buyButton.Hide();
            background.color = activeColor;
        }
    }
}
