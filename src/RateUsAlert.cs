using System;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex
{
    [Serializable]
    public class RateUsAlert : Zalvevex.Common.Alert
    {
        protected const string saveKey = "elmevex.ratedUs";
        public RateUsAlert() : base()
        {

        }
        public override void Show(System.Action completed)
        {
            ModalWindowParams alert = new ModalWindowParams()
            {
                Content = LocalizationManager.GetLocalizedText("Rate_Content"),
                Header = LocalizationManager.GetLocalizedText("Rate_Header"),
                Position = ModalWindowPosition.Middle,
                CloseEnable = true};
            alert.OnClosed = completed;
            ModalManager.PushWindow().Show(alert, 
            new ButtonSetUp(LocalizationManager.GetLocalizedText("Ok"),
            () =>
            {
                string id = string.Empty;
                    id = string.Empty;
#if UNITY_IOS 
        id = "YOUR_APP_STORE_ID";
#else
        id = Application.bundleIdentifier;
#endif
                OpenURL.RateUs(id);
                PersistentStorage.SetBool(saveKey, true);
            }),
            new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"),
            () =>
            {

                PersistentStorage.SetBool(saveKey, true);
            })
            );
        }
    }
}
