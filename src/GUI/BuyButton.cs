/*
 * Price button that is hidden through a CanvasGroup and shown with a price label and click action.
 * Show routes the click through InAppPanel.PurchaseOrShow with the given callback. ShowInactive
 * gives the button a greyed material and calls the callback directly.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class BuyButton : MonoBehaviour
    {
        [SerializeField] protected Material _inactiveMaterial;
        [SerializeField] protected Image _background;

        private CanvasGroup _canvasGroup;
        private TextMeshProUGUI _label;
        private Button _button;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _label = GetComponentInChildren<TextMeshProUGUI>();
            _button = GetComponent<Button>();
            // The button starts invisible and does not take input or raycasts until shown.
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        public void Show(Price price, Action boughtCallback)
        {
            _background.material = null;
            DoShow(price, () => InAppPanel.PurchaseOrShow(price, boughtCallback));
        }

        public void ShowInactive(Price price, Action clickCallback)
        {
            _background.material = _inactiveMaterial;
            DoShow(price, clickCallback);
        }

        private void DoShow(Price price, Action callback)
        {
            _canvasGroup.alpha = 1f;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            // Old listeners are removed so repeated Show calls do not stack purchase actions.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => callback());
            // Gems take priority: gems 0 and coins 150 gives "150" with the coin sprite, and any
            // gem price above zero shows only gems.
            _label.text = price.gems > 0 ? price.gems + "<sprite name=Diamond>" : price.coins + "<sprite name=Coin>";
        }

        public void Hide()
        {
            // Returns early when Awake has not yet run and the CanvasGroup is unset.
            if (_canvasGroup == null) return;
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }
    }
}
