/*
 * Main panel that, on each open, compares the stored version code with the running app version so
 * it can show a localized changelog after an update. While open it also polls every second for
 * pending alerts. Alerts open the alert panel, show every queued alert after a short delay and
 * then reopen this panel. Closing the panel cancels the polling.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class MainPanel : Panel
    {
        const float _showAlertsIinitialTime = 1f;
        const float _showAlertsInterval = 1f;
        const string VERSION_CODE = "elmevex.version_code";

        [SerializeField]
        protected Panel _alertPanel;

        bool _bAlerted;

        #region Panel

        public override void OnOpen()
        {
            base.OnOpen();

            if (PersistentStorage.GetString(VERSION_CODE) != Application.version)
            {
                // The new version is stored before the changelog is scheduled, so the changelog
                // shows once per version even when there is no changelog text.
                PersistentStorage.SetString(VERSION_CODE, Application.version);
                FirstStartAfterUpdate();
            }

            InvokeRepeating("ShowAlerts", _showAlertsIinitialTime, _showAlertsInterval);
        }

        void FirstStartAfterUpdate()
        {
            // The changelog uses the same one-second delay as the first alert poll.
            Timer.InvokeDelayed(_showAlertsIinitialTime, ShowChangelog);
        }

        private void ShowChangelog()
        {
            string content = LocalizationManager.GetLocalizedText("CHANGELOG_CONTENT");
            // If there is no changelog text for the current locale, no window opens.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            ModalManager.PushWindow()
                .Show(new ModalWindowParams()
                {
                    Content = content,
                    Header = LocalizationManager.GetLocalizedText("CHANGELOG_HEADER"),
                    Position = TextAnchor.MiddleLeft,
                    CloseEnable = true
                },
                "linespacingLarge", ButtonSetUp.Default);
        }

        public override void OnClose()
        {
            // This stops the repeating ShowAlerts poll. It also stops any other Invoke pending on
            // this behaviour.
            CancelInvoke();
            base.OnClose();
        }

        #endregion Panel

        void ShowAlerts()
        {
            // The poll keeps running while other panels are on top, so this guard limits it to
            // times when the main panel is current.
            if (PanelManager.Current.CurrentPanel != this)
            {
                return;
            }

            if (!GameModeManager.IsInitialized)
            {
                return;
            }

            if (!ShrekinhioAlertManager.Instance.IsEmpty)
            {
                _alertPanel.Open();
                Timer.InvokeDelayed(0.3f, () =>
                {
					// Once all alerts have been shown, the main panel is opened again.
					ShrekinhioAlertManager.Instance.ShowAll(()=> { Open(); });
                });
            }
        }
    }
}
