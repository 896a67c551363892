/*
 * Shows a list of teams to join as a blurred panel. ShowView loads the list, enables the close
 * button and pushes the panel. Initialize makes the close button open another panel and pops this
 * one when the user joins a team while it is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

using TMPro;


namespace Zalvevex.GUI
{
    public class FindResultsPanel : BlurredPanel
    {
        [SerializeField]
        protected Button _closeButton;
        [SerializeField]
        protected TeamJoinScrollList _teamList;

        [SerializeField]
        protected Panel _openOnExit;

        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);

            // A new handler is added on each Initialize call, and it pops the panel only if the
            // panel is active at that moment.
            UserManager.Instance.UserJoinedTeam += () =>
            {
                if (isActiveAndEnabled)
                {
                    Pop();
                }
            };
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() => 
            {
                _openOnExit.Open();
            });
        }

        public void ShowView()
        {
            _teamList.LoadView();
            _closeButton.interactable = true;
            Push();
        }
    }
}
