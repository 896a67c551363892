/*
 * Same behaviour as the global-namespace BuyTrickButton: picks the upgrade or buy sprite from
 * ownership and labels the price.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex {
    public class BuyTrickButton : MonoBehaviour {
        [SerializeField]
        protected TMPro.TextMeshProUGUI _upgradeLabel;

        [SerializeField]
        protected Sprite _buyButtonSprite;

        [SerializeField]
        protected Sprite _upgradeButtonSprite;

        [SerializeField]
        protected Image _buttonImage;

        public void setButton(bool aTrickOwned, int price) {
            if (aTrickOwned) {
                _buttonImage.sprite = _upgradeButtonSprite;
            } else {
                _buttonImage.sprite = _buyButtonSprite;
            }

            // TextMeshPro draws the sprite tag as an icon from its sprite asset, so a price of 50
            // shows "50" and then the diamond.
            _upgradeLabel.text = price.ToString() + "<sprite name=Diamond>";
        }
    }
}
