/*
 * Shows a consumable's price and owned count, and sells it through a modal that offers three
 * bundle sizes. Awake caches the item, wires the click and subscribes to currency changes, so the
 * labels and price tint follow the player's coins. Click opens the modal only when the single-item
 * price is affordable. Otherwise it raises the in-app alert anchored at this button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI {
  public class ConsumablePurchaseButton : MonoBehaviour {
    public TextMeshProUGUI price;
    public TextMeshProUGUI owned;
    public Button button;
    public string consumableId;
    public Image image;
    private ConsumableItem _item;
    private RectTransform _transform;

    private void Awake() {
      _item = ConsumableManager.GetItemById(consumableId);
      _transform = GetComponent<RectTransform>();
      CurrencyManager.ValueCanged += CurrencyManager_ValueCanged;
      button.onClick.AddListener(() => Click());
      Refresh();
    }

    private void OnEnable() {
      Refresh();
    }

    private void CurrencyManager_ValueCanged(CurrencyChangedData data) {
      Refresh();
    }
    public void Click() {
      var price = _item.Price;
      if (price.IsAffordable) {
        ModalManager.PushWindow().Show(new ModalWindowParams()
        {
          Header = LocalizationManager.GetLocalizedText(consumableId + "_powerup_header"),
          Content = GetContent(),
          IconImage = image.sprite,
          ImageScale = 1f,   
          Position = TextAnchor.MiddleCenter,
          CloseEnable = true,
        },
        "consumables",
        SetButtons());
      } else {
        InAppPanel.ShowAlert(true, _transform);
      }
    }

    private ButtonSetUp[] SetButtons(){
      // The three offers are 1 item at full price, 3 items at a 0.9 factor and 10 items at a 0.8
      // factor, each priced by CurrencyManager.DiscountedPrice.
      var setUps = new ButtonSetUp[3];
      setUps[0] = CreateButton();
      setUps[1] = CreateButton(3, 0.9f);
      setUps[2] = CreateButton(10, 0.8f);
      return setUps;
    }

    private ButtonSetUp CreateButton(int count = 1, float discount = 1) {
      // This price is computed once, when the modal is built, and the closure captures it. The
      // button label, the click check and the last constructor argument all read that same value.
      var price = CurrencyManager.DiscountedPrice(_item.Price, count, discount);
      return new ButtonSetUp(string.Format("{0}x {1}<sprite name=Coin> ", count, price.coins),
        () => {
          if (price.IsAffordable) {
            ConsumableManager.BuyItem(consumableId, count, discount);
            Refresh();
          }
          else {
            InAppPanel.ShowAlert(true, _transform);
          }
        },
        null,
        true,
        price.IsAffordable);
    }

    string GetContent(){
      // The localized content is a format string, and its first placeholder receives the current
      // owned count.
      return string.Format(LocalizationManager.GetLocalizedText(consumableId + "_powerup_content"), ConsumableManager.ItemCount(consumableId));
    }

    private void Refresh() {
      price.text = _item.Price.coins + "<sprite name=Coin>";
      owned.text = ConsumableManager.ItemCount(_item.Id).ToString();
      // Prices the player cannot afford are drawn at 70% opacity.
      price.color = _item.Price.IsAffordable ? Color.white : new Color(1, 1, 1, 0.7f);
    }
  }
}
