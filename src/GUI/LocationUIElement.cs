using TMPro;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    /// <summary>
    /// Row of the location list: the location's name, a mark on the current one, and the gem price
    /// while it is not owned. A click on an owned location loads it.
    /// </summary>
    public class LocationUIElement : ScrolledListElement<Location>
    {
        [SerializeField]
        protected TextMeshProUGUI _nameLabel;
        [SerializeField]
        protected GameObject _currentMark;
        [SerializeField]
        protected BuyButton _buyButton;
        [SerializeField]
        protected Button _button;

        protected override void Awake()
        {
            base.Awake();
            _button.onClick.AddListener(Click);
        }

        private void OnEnable()
        {
            // The current location may have changed while the row was hidden, as it is during
            // loading; OnEnable can also run before SetData, with nothing to draw yet.
            if (DataCache != null)
            {
                Refresh();
            }
        }

        public override void SetData(Location data, Transform parentTransform)
        {
            base.SetData(data, parentTransform);
            Refresh();
        }

        public override void UpdateData(Location data)
        {
            base.UpdateData(data);
            Refresh();
        }

        private void Refresh()
        {
            _nameLabel.text = DataCache.LocalizedName;
            _currentMark.SetActive(DataCache == LocationManager.CurrentLocation);

            if (DataCache.IsOwned)
            {
                _buyButton.Hide();
            }
            else
            {
                // Every location unlocks for the same gem price; the purchase marks it owned.
                _buyButton.Show(new Price { gems = Location.unlockGemPrice }, () =>
                {
                    DataCache.SetOwned(true);
                    Refresh();
                });
            }
        }

        public override void Click()
        {
            // An unowned location is bought through its buy button, and the current one is
            // already loaded. The loading panel is a screen of the same panel manager as the list.
            if (DataCache.IsOwned && DataCache != LocationManager.CurrentLocation)
            {
                PanelManager.Current.GetComponentInChildren<LoadingPanel>(true).Load(DataCache);
            }
        }
    }
}
