/*
 * Shows the total trick count of the current campaign stage each time the label is enabled;
 * outside a campaign the previous text stays.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public class TotalTricksLabel : MonoBehaviour
    {
        TMPro.TextMeshProUGUI _label;
        CanvasGroup _canvasGroup;

        void Awake()
        {
            _label = GetComponent<TMPro.TextMeshProUGUI>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }


        void OnEnable()
        {
            if (GameMode<CampaignMode>.Instance != null && CampaignMode.CurrentScript != null)
            {
                _label.text = CampaignMode.CurrentScript.tricks.Count.ToString();
            }
        }

    }
}
