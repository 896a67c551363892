/*
 * A blurred wait panel with a loading indicator. Show sets whether the tips object is visible and
 * pushes the panel, and Hide pops it. Opening and closing switch the indicator on and off. Outside
 * the game-start mode, it reparents itself under each new current panel manager.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
namespace Zalvevex.GUI
{
    public class WaitPanel : BlurredPanel
    {
        private LoadingIndicator _indicator;
        private RectTransform _rectTransform;
        /// <summary>
        /// This field is static, so every WaitPanel shares the last TipButton object that any of
        /// them found.
        /// </summary>
        private static GameObject _tips;

        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);

            _rectTransform = GetComponent<RectTransform>();
            _indicator = GetComponentInChildren<LoadingIndicator>();

            var tipBtn = GetComponentInChildren<TipButton>();
            if (tipBtn != null)
                _tips = tipBtn.gameObject;

            PanelManager.CurrentManagerChanged += HandlePanelManagerChange;
        }

        void OnDestroy()
        {
            PanelManager.CurrentManagerChanged -= HandlePanelManagerChange;
        }

        public void Show(bool withTips = false)
        {
            // If no tips object was found, Show only pushes.
            if (_tips != null)
                _tips.SetActive(withTips);
 
            Push();
        }

        public void Hide()
        {
            Pop();
        }

        public override void OnOpen()
        {
            base.OnOpen();
            _indicator.On();
        }

        public override void OnClose()
        {
            base.OnClose();
            _indicator.Off();
        }

        void HandlePanelManagerChange()
        {
            if (GameModeManager.CurrentMode == GameMode<GameStartMode>.Instance) return;

            _rectTransform.SetParent(PanelManager.Current.transformCached, false);
        }
    }
}
