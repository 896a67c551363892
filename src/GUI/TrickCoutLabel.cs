/*
 * Shows how many tricks are owned out of all tricks that have an item, refreshing on each enable
 * or when called.
 */
using TMPro;
using Zalvevex.Common;
using System.Linq;
using UnityEngine;

namespace Zalvevex.GUI
{
  public class TrickCoutLabel : MonoBehaviour
  {
    private TextMeshProUGUI _label;

    private void Awake()
    {
      _label = GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
      RefreshTrickCountLabel();
    }

    public void RefreshTrickCountLabel()
    {
      // Definitions without a TrickItem are left out of both counts, and each Count call runs the
      // lazy query again.
      var allTricks = Manager<TrickManager>.Instance.TrickDefinitions.Where(def => def.TrickItem != null);
      int trickCount = allTricks.Count();
      int unlockedCount = allTricks.Where(def => def.TrickItem.IsOwned).Count();
      // The localized format gets the owned count as argument 0 and the total as argument 1, for
      // example 3 and 10.
      _label.text = string.Format(LocalizationManager.GetLocalizedText("Tricks_unlocked"), unlockedCount, trickCount);
    }
  }
}
