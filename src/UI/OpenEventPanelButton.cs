/*
 * Enables and shows a button, or disables and hides it, depending on its configured requirements.
 * It labels the button with defaultText plus a hint when a requirement fails. The check reruns on
 * enable and on every UserManager or TeamManager update. The other requirements are tested only if
 * LOG_IN is listed. They run in a fixed order: login, empty team, Facebook, joined team. The first
 * failure decides the state.
 */
using Zalvevex.Common;
using Zalvevex.GUI;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.UI
{
    public class OpenEventPanelButton : MonoBehaviour
    {
        public enum REQUIREMENT { LOG_IN, TEAM_EMPTY, TEAM_NONEMPTY, LOGGED_TO_FB }

        public List<REQUIREMENT> requirements;
        public string defaultText;
        public bool useLocalization;

        Button _button;
        TMPro.TextMeshProUGUI _buttonText;

        void Awake()
        {
            // Re-checked whenever user or team data changes, also while the button hides itself.
            // Subscribing in Awake happens once per instance, not on every enable.
            Manager<UserManager>.Instance.UserUpdated += BeActive;
            Manager<TeamManager>.Instance.TeamUpdated += BeActive;
        }

        void OnDestroy()
        {
            // HasInstance is checked first, so unsubscribing is skipped for a manager that no
            // longer exists.
            if (Manager<UserManager>.HasInstance)
                Manager<UserManager>.Instance.UserUpdated -= BeActive;
            if (Manager<TeamManager>.HasInstance)
                Manager<TeamManager>.Instance.TeamUpdated -= BeActive;
        }

        void OnEnable()
        {
            _button = GetComponent<Button>();
            _buttonText = _button.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            BeActive();
        }

        void BeActive()
        {
            // Without LOG_IN every requirement is ignored and the button is enabled. Example: with
            // {LOG_IN, TEAM_NONEMPTY} and a logged-in user whose TeamName is empty, the label
            // becomes "<defaultText> - Please join team" and the button is disabled.
            if (requirements.Contains(REQUIREMENT.LOG_IN))
            {
                if (!Manager<UserManager>.Instance.IsLoggedIn)
                {
                    Set(false, defaultText + " - Please Sign Up");
                    return;
                }
                if (requirements.Contains(REQUIREMENT.TEAM_EMPTY) && !string.IsNullOrEmpty(Manager<UserManager>.Instance.LoggedUser.TeamName))
                {
                    Set(false, defaultText + " - Please leave team");
                    return;
                }
                if (requirements.Contains(REQUIREMENT.LOGGED_TO_FB) && string.IsNullOrEmpty(Manager<UserManager>.Instance.LoggedUser.FacebookId))
                {
                    Set(false, defaultText + " - connect to Facebook");
                    return;
                }
                if (requirements.Contains(REQUIREMENT.TEAM_NONEMPTY) && string.IsNullOrEmpty(Manager<UserManager>.Instance.LoggedUser.TeamName))
                {
                    Set(false, defaultText + " - Please join team");
                    return;
                }
            }
            Set(true, defaultText);
        }

        void Set(bool state, string text)
        {
            // Caches the components if an update event arrives before OnEnable has run.
            if (_button == null)
                OnEnable();

            _button.interactable = state;
            // The state drives both interactability and visibility.
            if (!state) _button.Hide(); else _button.Show();
            if (useLocalization)
            {
                // The full string, including any hint suffix, is used as the localization key.
                _buttonText.text = LocalizationManager.GetLocalizedText(text);
            }
            else
            {
                _buttonText.text = text;
            }
        }
    }
}
