/*
 * Shows how many tricks of the current campaign stage remain. On enable it shows the full count,
 * then after each trick state change or round start it shows that count minus the tricks done.
 */
using UnityEngine;

namespace Zalvevex
{
    public class CampaignTricksLabel : MonoBehaviour
    {
        TMPro.TextMeshProUGUI _text;

        void Awake()
        {
            _text = GetComponent<TMPro.TextMeshProUGUI>();
        }

        void OnEnable()
        {
            // Without a campaign script the label keeps its old text and subscribes to nothing.
            if (GameMode<CampaignMode>.Instance == null || CampaignMode.CurrentScript == null)
            {
                return;
            }
            _text.text = CampaignMode.CurrentScript.tricks.Count.ToString();
            TrickManager.StateChanged.Add(TrickManager_StateChanged);
            RoundManager.Started.Add(Refresh);
        }

        private void TrickManager_StateChanged(TrickManager.StateChangeData data)
        {
            Refresh();
        }

        private void OnDisable()
        {
            TrickManager.StateChanged.Remove(TrickManager_StateChanged);
            RoundManager.Started.Remove(Refresh);
        }

        void Refresh()
        {
            // For example, 10 tricks with 3 done shows 7.
            _text.text = (CampaignMode.CurrentScript.tricks.Count - RoundManager.TrickStatesDone.Value).ToString();
        }

    }
}
