/*
 * A top menu shared across panel managers. It becomes visible and clickable when an opened panel
 * carries its tag, and fades out and stops taking input otherwise. When the current panel manager
 * changes, it moves itself under that manager's transform, except in the game-start mode.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using DG.Tweening;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class TopMenu : BaseInitializable
    {
        [SerializeField] protected string _panelTag;

        private RectTransform _rectTransform;

        private Tween _fadeTween;

        private CanvasGroup _canvasGroup;

        private bool _initialized;

        public override void Init()
        {
            _rectTransform = GetComponent<RectTransform>();

            PanelManager.CurrentManagerChanged += HandlePanelManagerChange;
            PanelManager.PanelOpened += HandlePanelOpen;

            _canvasGroup = GetComponent<CanvasGroup>();
            // A single paused, reusable fade to 0 serves both directions: restarting it hides the
            // menu, and playing it backwards shows it.
            _fadeTween = _canvasGroup.DOFade(0f, 0.3f).SetAutoKill(false).Pause();
        }

        void HandlePanelOpen(PanelOpenData data)
        {
            if (data.openedPanel.HasTag(_panelTag))
            {
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;

                if (_canvasGroup.alpha < 1f)
                {
                    _fadeTween.PlayBackwards();
                }
                else
                {
                    _fadeTween.Pause();
                }
            }
            else
            {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;

                if (_canvasGroup.alpha > 0f)
                {
                    _fadeTween.Restart(true);
                }
                else
                {
                    _fadeTween.Pause();
                }
            }

            // Moving to the last sibling draws the menu above the other children of the same
            // parent.
            _rectTransform.SetAsLastSibling();
        }

        void OnDisable()
        {

        }

        void OnDestroy()
        {
            // These events are static, so without these removals they would keep calling this
            // object after it is destroyed.
            PanelManager.CurrentManagerChanged -= HandlePanelManagerChange;
            PanelManager.PanelOpened -= HandlePanelOpen;
        }

        void HandlePanelManagerChange()
        {
            if (GameModeManager.CurrentMode == GameMode<GameStartMode>.Instance) return;

            _rectTransform.SetParent(PanelManager.Current.transformCached, false);
        }
    }
}
