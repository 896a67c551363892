/*
 * Connects a UI button to a Facebook login through FacebookManager. The button stays clickable
 * only while UserManager reports no Facebook login. After each login attempt it raises
 * FacebookCallback with the outcome and opens a modal window with a localized message for error,
 * cancel or success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Facebook.Unity;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
    public class ConnectFacebookButton : MonoBehaviour
    {
        protected const string OPERATION_CANCELED_CODE = "operation_canceled";
        protected const string FB_CONNECT_SUCCESS_CODE = "fb_connect_success";
        protected const string FB_CONNECT_ERROR_CODE = "fb_connecting_error";

        private Button _facebookButton;

        public event Action<bool> FacebookCallback = delegate { };
        // Use this for initialization
        void Start()
        {
            _facebookButton = GetComponent<Button>();
            Manager<UserManager>.Instance.FacebookDataChanged += Instance_FacebookDataChanged;
            // Called once directly so the button's state matches the current login before any
            // change event arrives.
            Instance_FacebookDataChanged();
            // Clearing listeners first leaves exactly one click handler, replacing any set up in
            // the editor.
            _facebookButton.onClick.RemoveAllListeners();
            _facebookButton.onClick.AddListener(() =>
            {
                ConnectFacebook();
            });
        }

        void Instance_FacebookDataChanged()
        {
            _facebookButton.interactable = !Manager<UserManager>.Instance.IsLoggedInToFb;
        }

        public void ConnectFacebook()
        {
            Manager<FacebookManager>.Instance.Login(loginCallback);
        }

        private void loginCallback(ILoginResult result)
        {
            string code;
            // An error takes priority: a result with a non-empty Error and Cancelled set reports
            // the error code.
            if (!string.IsNullOrEmpty(result.Error))
            {
                code = FB_CONNECT_ERROR_CODE;
                FacebookCallback(false);
            }
            else if (result.Cancelled)
            {
                code = OPERATION_CANCELED_CODE;
                FacebookCallback(false);
            }
            else
            {
                code = FB_CONNECT_SUCCESS_CODE;
                FacebookCallback(true);
            }
            // Each code constant is a localization key, so the message shown follows the outcome
            // chosen above.
            ModalManager.PushWindow().ShowInfo(LocalizationManager.GetLocalizedText(code), null);
        }
    }
}
