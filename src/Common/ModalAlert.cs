/*
 * Alert that opens a closable modal window in the middle position, showing a header and
 * description that are both kept in Unity-serialized fields. The window's OnClosed is set to the
 * completion callback, so a chained alert queue moves on only once the window is closed.
 */
using Zalvevex.Common.GUI;
using System;

using UnityEngine;
namespace Zalvevex.Common
{
    [Serializable]
    public class ModalAlert : Alert
    {
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _header;
        public ModalAlert(string header, string description)
        {
            _header = header;
            _description = description;
        }
        public override void Show(Action completed)
        {
            var mwParams = new ModalWindowParams()
            {
                Content = _description,
                Header = _header,
                Position = ModalWindowPosition.Middle,
                CloseEnable = true
            };
            mwParams.OnClosed = completed;

            ModalManager.PushWindow().Show(mwParams, ButtonSetUp.Default);
        }
    }
}
