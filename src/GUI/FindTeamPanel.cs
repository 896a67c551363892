/*
 * Holds a team-name search field whose button is enabled only while the validator reports a valid
 * name; pressing the button opens the results panel.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
    public class FindTeamPanel : MonoBehaviour
    {
        [SerializeField]
        protected InputFieldValidator _validator;
        [SerializeField]
        protected Button _findButton;
        [SerializeField]
        protected InputField _teamName;
        [SerializeField]
        protected Panel _mainPanel;
        [SerializeField]
        protected FindResultsPanel _findResultPanel;

        private ButtonSetUp _modalButton;

        public void LoadView()
        {
            _findButton.interactable = false;
            _validator.onValidation += OnValidation;
            _teamName.keyboardType = TouchScreenKeyboardType.NamePhonePad;
            // Removing old listeners first keeps one handler across repeated LoadView calls.
            _findButton.onClick.RemoveAllListeners();
            _findButton.onClick.AddListener(() => FindTeam());
            _teamName.text = string.Empty;
        }

        private void OnValidation()
        {
            _findButton.interactable = _validator.IsValid;
        }

        private void FindTeam()
        {
            // The typed name is not passed; the results panel is only shown.
            _findResultPanel.ShowView();
        }
    }
}
