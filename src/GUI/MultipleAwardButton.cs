/*
 * Sets the award multiplier label on each enable from the remote config flag, choosing the triple
 * or double text.
 */
using UnityEngine;
using TMPro;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
	public class MultipleAwardButton : MonoBehaviour 
	{
        [SerializeField]
        private TextMeshProUGUI _label;

		void OnEnable () 
		{
            _label.text = LocalizationManager.GetLocalizedText(Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier? "Tripple": "Double");
		}
	}
}
