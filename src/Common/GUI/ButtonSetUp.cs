using System;
using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// One button of a modal window: its label, what a click does, an optional sprite, whether
    /// the click closes the window and whether the button can be clicked.
    /// </summary>
    public class ButtonSetUp
    {
        public readonly string label;
        public readonly Action onClick;
        public readonly Sprite sprite;
        public readonly bool closeOnClick;
        public readonly bool interactable;

        public ButtonSetUp(string label, Action onClick = null, Sprite sprite = null, bool closeOnClick = true, bool interactable = true)
        {
            this.label = label;
            this.onClick = onClick;
            this.sprite = sprite;
            this.closeOnClick = closeOnClick;
            this.interactable = interactable;
        }

        /// <summary>
        /// A new "OK" button that only closes the window.
        /// </summary>
        public static ButtonSetUp Default
        {
            get { return new ButtonSetUp(LocalizationManager.GetLocalizedText("OK")); }
        }
    }
}
