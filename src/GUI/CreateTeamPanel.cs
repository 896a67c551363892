/*
 * Collects a team name and a private flag, confirms the coin cost in a modal and asks TeamManager
 * to create the team. The create button stays disabled until the validator reports a valid name.
 * If the user has no username yet, SetUsernamePanel runs first and creation follows from its
 * callback. Coins are charged only in TeamCreated, after TeamManager calls back.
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
    public class CreateTeamPanel : MonoBehaviour
    {
        /// <summary>
        /// New teams start public: LoadView resets the toggle to this value.
        /// </summary>
        public const bool DefaultPrivateOption = false;

        [SerializeField]
        protected InputFieldValidator _validator;
        [SerializeField]
        protected Button _createButton;
        [SerializeField]
        protected TextMeshProUGUI _createButtonLabel;
        [SerializeField]
        protected InputField _teamName;
        [SerializeField]
        protected Panel _mainPanel;
        [SerializeField]
        protected Toggle _privateToggle;
        [SerializeField]
        protected int _coinPrice;
        [SerializeField]
        protected SetUsernamePanel _setUsernamePanel;

        private ButtonSetUp _modalButton;

        public void LoadView()
        {
            _createButton.interactable = false;
            _validator.onValidation += OnValidation;
            _teamName.keyboardType = TouchScreenKeyboardType.NamePhonePad;
            // Cleared first so that repeated LoadView calls leave a single click handler.
            _createButton.onClick.RemoveAllListeners();
            // TextMeshPro sprite tag: with a price of 500 the label reads 500 followed by the Coin
            // sprite.
            _createButtonLabel.text = _coinPrice + "<sprite name=\"Coin\">";
            _createButton.onClick.AddListener(() => CreateTeam());
            _teamName.text = string.Empty;
            _privateToggle.isOn = DefaultPrivateOption;
        }

        private void OnValidation()
        {
            _createButton.interactable = _validator.IsValid;
        }

        private void CreateTeam()
        {
            Price price = new Price
            {
                coins = _coinPrice,
                gems = 0
            };

            // Only coins are checked; when they fall short, the in-app purchase panel opens
            // instead.
            if (price.IsAffordable)
            {
                ModalWindow modal = ModalManager.PushWindow();
                modal.Show(new ModalWindowParams
                {
                    Header = LocalizationManager.GetLocalizedText("Create_Team"),
                    Content = string.Format(LocalizationManager.GetLocalizedText("Create_Team_confirm"), _teamName.text),
                    Position = TextAnchor.MiddleCenter
                },
                new ButtonSetUp(LocalizationManager.GetLocalizedText("YES"), () =>
                {
                    modal.ClosePanel();
                    if (string.IsNullOrEmpty(Manager<UserManager>.Instance.UserName))
                    {
                        _setUsernamePanel.Open();
                        // The name is copied now, but the private toggle is read only when the
                        // username callback fires.
                        string teamNameCache = _teamName.text;
                        _setUsernamePanel.LoadView(() => Manager<TeamManager>.Instance.CreateTeam(teamNameCache, null, _privateToggle.isOn, TeamCreated));
                    }
                    else
                    {
                        // TeamCreated is passed as the completion, so the purchase happens only
                        // once TeamManager invokes it.
                        Manager<TeamManager>.Instance.CreateTeam(_teamName.text, null, _privateToggle.isOn, TeamCreated);
                    }
                }, null, false, true),
                new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"), null, SpriteDictionary.GetById("ButtonFlatBlue"), true, true)
                );
            }
            else
            {
                InAppPanel.Show();
            }
        }

        private void TeamCreated()
        {
            Price price = new Price
            {
                coins = _coinPrice,
                gems = 0
            };

            // This is the same coins-only price as in CreateTeam, charged here rather than before
            // the request.
            CurrencyManager.MakePurchase(price);
        }
    }
}
