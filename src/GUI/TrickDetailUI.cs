/*
 * Popup with one trick's stats and its card image. Start hides it and wires the first child's
 * button to close it. Open fills the made, failed, perfect and points texts from StatsManager and
 * sets the card.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
  public class TrickDetailUI : MonoBehaviour
  {
    protected Button _button;
    protected Transform _transform;

    [SerializeField]
    protected Text _trickName;

    [SerializeField]
    protected Text _tricksMade;

    [SerializeField]
    protected Text _failCount;

    [SerializeField]
    protected Text _perfects;

    [SerializeField]
    protected Text _pointsScored;

    [SerializeField]
    protected RawImage _trickImage;

    private void Start()
    {
      _transform = transform;
      // The close button has to sit on the first child; the lookup goes by child index, not by
      // name.
      _button = _transform.GetChild(0).GetComponent<Button>();
      _button.onClick.AddListener(() => { Close(); });
      // The card texture is always shown turned 90 degrees about the z axis.
      _trickImage.transform.rotation = Quaternion.Euler(0,0,90f);
      Close();
    }

    public void Open(string data, string name, Texture2D trickCard)
    {
      this.Show();
      // Stats are looked up by the data key, while the name argument is only shown as the title.
      StatsData.TrickEntry trick = StatsManager.Data.GetTrickStats(data);
      _trickName.text = name;
      _tricksMade.text = string.Format(LocalizationManager.GetLocalizedText("Tricks_Made"), trick.tricksMade);
      _failCount.text = string.Format(LocalizationManager.GetLocalizedText("Fails_Made"), trick.failCount);
      _perfects.text = string.Format(LocalizationManager.GetLocalizedText("Perfects_Made"), trick.perfectCount);
      _pointsScored.text = string.Format(LocalizationManager.GetLocalizedText("Points_Earned"), trick.pointsScored);
      _trickImage.texture = trickCard;
    }

    public void Close()
    {
      this.Hide();
    }
  }
}
