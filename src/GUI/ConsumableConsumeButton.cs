/*
 * Spends one owned consumable when the button is pressed, and opens the in-app panel when none are
 * owned. Refresh runs on enable and after each use. Once the item's level reaches
 * ConsumableItem.maxLevel, Refresh disables the button and swaps in the inactive material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI {
  public class ConsumableConsumeButton : MonoBehaviour {
    public string consumableId;

    public AudioClip clip;

    public Material inactiveMaterial;

    public float volume = 1f;

    public float deltaPitch = 0.2f;

    private Image _buttonImage;

    private Button _button;

    private void Awake() {
      _button = GetComponent<Button>();
      _button.onClick.AddListener(Click);
      _buttonImage = GetComponent<Image>();
    }

    private void OnEnable() {
      Refresh();
    }

    public void Click() {
      var consume = ConsumableManager.ItemCount(consumableId) > 0;
      var item = ConsumableManager.GetItemById(consumableId);
      if(consume) {
        // Pitch rises with the item's level: with deltaPitch 0.2 and level 2, the clip plays at
        // pitch 1.4.
        UISound.Player.PlayClip(clip, volume, 1f + item.Level * deltaPitch, true);
        ConsumableManager.ConsumeItem(consumableId);
        Refresh();
      } else {
        InAppPanel.Show();
      }
    }

    private void Refresh() {
      var item = ConsumableManager.GetItemById(consumableId);
      _button.interactable = item.Level < ConsumableItem.maxLevel;
      _buttonImage.material = _button.interactable ? null : inactiveMaterial;
    }
  }
}
