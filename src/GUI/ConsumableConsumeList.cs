/*
 * Fades the list out over 0.2 seconds when a round starts in endless mode; re-enabling shows it
 * again at full opacity.
 */
using DG.Tweening;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class ConsumableConsumeList : MonoBehaviour
    {
        protected CanvasGroup _canvasGroup;
        protected DG.Tweening.Tween _fadeTween;

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // The tween is kept alive and paused so the same tween can be restarted at every
            // matching round start.
            _fadeTween = _canvasGroup.DOFade(0, 0.2f).SetAutoKill(false).Pause();
            RoundManager.Started.Add(RoundStarted);

        }

        void OnEnable()
        {
            _canvasGroup.alpha = 1;
        }

        void RoundStarted()
        {
            if (GameModeManager.CurrentMode == GameMode<EndlessMode>.Instance)
            {
                _fadeTween.Restart();
            }
        }

    }
}
