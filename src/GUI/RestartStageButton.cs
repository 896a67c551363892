/*
 * Restarts the current campaign stage from its script when the button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class RestartStageButton : MonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
            Button button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            CampaignMode.StartStage(CampaignMode.CurrentScript);
        }
    }

}
