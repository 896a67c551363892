/*
 * Shows the current campaign stage number each time the label is enabled, and keeps the old text
 * outside a campaign.
 */
using UnityEngine;

namespace Zalvevex
{
    public class StageLabel : MonoBehaviour
    {
        TMPro.TextMeshProUGUI _text;
        CanvasGroup _canvasGroup;

        void Awake()
        {
            _text = GetComponent<TMPro.TextMeshProUGUI>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }


        void OnEnable()
        {
            if (GameMode<CampaignMode>.Instance == null || CampaignMode.CurrentScript == null)
            {
                return;
            }
            // TextMeshPro rich text makes the number 8 points larger than the base font size.
            _text.text = "<size=+8>" + CampaignMode.CurrentScript.stageNumber.ToString() + "</size>";
        }
    }
}
