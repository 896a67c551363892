/*
 * Reloads this button list from the ball controller's config whenever the list is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class BallItemList : Zalvevex.Common.GUI.ScrolledList<BallAsset, Button>
    {
        private void OnEnable()
        {
            LoadView(BallController.Instance.Config);
        }
    }
}
