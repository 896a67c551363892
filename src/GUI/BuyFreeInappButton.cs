/*
 * Unity UI button that grants an in-app pack's gems for free. It shows "Free!" as the price and
 * the configured gem count with a diamond sprite. On click, it adds those gems through the
 * currency manager.
 */
using Zalvevex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalvevex.GUI {
    public class BuyFreeInappButton : MonoBehaviour, IPointerClickHandler {
        [InAppId]
        public string inAppId;
        public TextMeshProUGUI priceLabel;
        public TextMeshProUGUI gemValueLabel;

        void Start() {
            priceLabel.text = "Free!";

            if (gemValueLabel != null) {
                gemValueLabel.text = GameConfig.Instance.inAppConfig.GetHCAmount(inAppId) + "<sprite name=Diamond>";
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (gemValueLabel != null) {
                // Records the gem label as the click source before the gems are added.
                CurrencyLabel.SetClickSource(gemValueLabel.transform);
            }

            var gems = GameConfig.Instance.inAppConfig.GetHCAmount(inAppId);

            // A negative configured amount grants nothing, while zero still calls AddGems.
            if (gems >= 0) {
                CurrencyManager.AddGems(gems, GainSource.Default);
            }
        }
    }
}
