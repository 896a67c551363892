/*
 * Starts the next campaign stage on click; the button is interactable only if a next stage exists
 * at the moment it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    [RequireComponent(typeof(Button))]
    public class NextStageButton : MonoBehaviour
    {
        protected Button _button;

        // Use this for initialization
        void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(Click);
        }

        void OnEnable()
        {
            _button.interactable = CampaignMode.HasNextStage();
        }

        void Click()
        {
            // Clicks are ignored while this component is disabled.
            if (enabled)
            {
                CampaignMode.StartNextStage();
            }
        }
    }
}
