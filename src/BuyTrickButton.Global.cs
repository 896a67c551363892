/*
 * Shows the upgrade sprite for an owned trick and the buy sprite otherwise, and writes the price
 * followed by an inline TextMeshPro Diamond sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyTrickButton : MonoBehaviour
{
  [SerializeField]
  protected TextMeshProUGUI _upgradeLabel;

  [SerializeField]
  protected Sprite _buyButtonSprite;

  [SerializeField]
  protected Sprite _upgradeButtonSprite;

  [SerializeField]
  protected Image _buttonImage;

  public void setButton(bool aTrickOwned, int price)
  {
    if (aTrickOwned)
    {
      _buttonImage.sprite = _upgradeButtonSprite;
    } else
    {
      _buttonImage.sprite = _buyButtonSprite;
    }
    _upgradeLabel.text = price.ToString()+"<sprite name=Diamond>";
  }
}
