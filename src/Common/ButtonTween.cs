using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalvevex.Common
{
    /// <summary>
    /// Shrinks the button while it is pressed and scales it back on release, on unscaled time, and
    /// tells listeners about both.
    /// </summary>
    public class ButtonTween : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float PRESSED_SCALE = 0.9f;
        private const float TWEEN_TIME = 0.1f;

        public event Action onPointerDown = () => { };
        public event Action onPointerUp = () => { };

        private Tween _tween;

        public void OnPointerDown(PointerEventData eventData)
        {
            ScaleTo(PRESSED_SCALE);
            onPointerDown();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ScaleTo(1f);
            onPointerUp();
        }

        private void ScaleTo(float scale)
        {
            if (_tween != null)
                _tween.Kill();
            _tween = transform.DOScale(scale, TWEEN_TIME).SetEase(Ease.OutSine).SetUpdate(true);
        }
    }
}
