/*
 * Draws a shrinking fill over the ball during a stall trick. When the trick state changes to a
 * StallTrickState, it builds a DOTween sequence that fades the image in shortly before the snap
 * time, drains its fill from 1 to 0 over the stall duration, and disables it when done. LateUpdate
 * keeps the visible image anchored on the ball's viewport position. A round finish pauses a
 * playing sequence and fades the image out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zalvevex.GUI
{
    public class StallTimer : MonoBehaviour
    {
        #region Inspector
        
        [SerializeField]
        protected Image _image;
        [SerializeField]
        protected Sprite _activeSprite;
        [SerializeField]
        protected float _startDelay = 0.5f;

        #endregion

        #region Unity

        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
        }
        
        private void Start()
        {
            TrickManager.StateChanged.Add(HandleStateChanged);
            RoundManager.Finished.Add(HandleRoundFinish);

            _image.enabled = false;
            _mainCamera = Camera.main;
        }

        #endregion

        #region Support functions

        private void HandleRoundFinish()
        {
            // Only a playing sequence is stopped; the fade leaves the image enabled at alpha 0.
            if (_currentSequence != null && _currentSequence.IsPlaying())
            {
                _currentSequence.Pause();
                _image.DOFade(0, 0.3f);
            }
        }

        private void HandleStateChanged(TrickManager.StateChangeData data)
        {
            if (data.next is StallTrickState)
            {
                if (_currentSequence != null)
                {
                    // A new stall pauses any older countdown so the two don't drive the same
                    // image.
                    _currentSequence.Pause();
                }

                var stallState = data.next as StallTrickState;

                _image.fillAmount = 1f;
                var c = _image.color;
                c.a = 0;
                _image.color = c;

                _currentSequence = DOTween.Sequence();
                // Wait ending of previous effects
                var delay = stallState.SnapTime - Time.time;
                _currentSequence.InsertCallback(Mathf.Max(0f, delay - _startDelay),
                                                () => {
                                                    _image.enabled = true;
                                                    _image.DOFade(1, 0.3f).SetEase(Ease.Linear);
                                                });

                _currentSequence.Insert(delay,
                                        _image.DOFillAmount(0, stallState.StallDuration).
                                        SetEase(Ease.Linear));

                _currentSequence.OnComplete(() => {
                                                _image.enabled = false;
                                                // Cleared so HandleRoundFinish and the next stall
                                                // find no sequence to pause.
                                                _currentSequence = null;
                                            });
                _currentSequence.Play();
            }
        }

        private void LateUpdate() 
        {
            if (!_image.enabled) return;

            // Viewport points run from 0 to 1 across the screen, like anchors, so setting both
            // anchors to the same point pins the image to the ball.
            var newP = _mainCamera.WorldToViewportPoint(BallController.Instance.GraphicsTransform.position);

            _transform.anchorMin = newP;
            _transform.anchorMax = newP;
        }

        #endregion

        private RectTransform _transform;
        private Camera _mainCamera;
        private Sequence _currentSequence;
    }
}
