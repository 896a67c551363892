/*
 * Animates timing dots for the current trick while a round runs. On each round start, a coroutine
 * asks for the current trick state and animates dots sliding in from ±_offset with DOTween. It
 * then waits for the time the animation reports plus 0.1 s before the next pass. Bounce tricks get
 * dots that meet at the centre at the bounce time. Stall tricks get dots stretched in proportion
 * to the stall duration. ResetDots returns both dots to the edges and hides them before each
 * animation.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Zalvevex
{
    public class TimingIndicator : MonoBehaviour
    {
        /// <summary>
        /// This is the longest the dots take to travel. Anything further ahead is waited out as a
        /// delay first.
        /// </summary>
        private const float maxTime = 0.5f;

        [SerializeField]
        protected float _offset;

        [SerializeField]
        protected RectTransform _leftDot;

        [SerializeField]
        protected RectTransform _rightDot;

        [SerializeField]
        protected CanvasGroup _dotCanvasGroup;

        [SerializeField]
        protected RectTransform _leftAccent;

        [SerializeField]
        protected RectTransform _rightAccent;

        /// <summary>
        /// The dot's original width, read once in Start. It is used to restore stretched dots and
        /// grown accents.
        /// </summary>
        private float _dotSize;

        #region Unity Events

        private void Start()
        {
            _dotSize = _leftDot.sizeDelta.x;

            RoundManager.Started.Add(StartRoutine);
        }

        private void OnDestroy()
        {
            RoundManager.Started.Remove(StartRoutine);
        }

        private void StartRoutine()
        {
            StartCoroutine(Routine());
        }

        private IEnumerator Routine()
        {
            yield return new WaitForSeconds(0.1f);
            while (RoundManager.IsRunning)
            {
                // With no bounce or stall trick, ShowDot returns 0, so the loop polls every 0.1 s
                // until the round stops.
                yield return new WaitForSeconds(ShowDot() + 0.1f);
            }
        }

        #endregion Unity Events

        #region Private Members

        private float ShowDot()
        {
            BounceTrickState bounceTrick = TrickManager.CurrentState as BounceTrickState;
            if(bounceTrick != null)
            {
                return ShowBounceTrick(bounceTrick);
            }
            StallTrickState stallTrick = TrickManager.CurrentState as StallTrickState;
            if(stallTrick != null)
            {
                return ShowStallTrick(stallTrick);
            }
            return 0;
        }

        private float ShowBounceTrick(BounceTrickState bounceTrick)
        {
            ResetDots();

            Sequence seq = DOTween.Sequence();

            // Example: a bounce 1.2 s ahead gives duration 0.5 and delay 0.7, so the dots move
            // from 0.7 s to 1.2 s. A bounce 0.3 s ahead gives duration 0.3 and no delay.
            float timeDif = bounceTrick.NextBounceTime - Time.time;
            float duration = Mathf.Min(timeDif, maxTime);
            float delay = Mathf.Max(0, timeDif - maxTime);

            // The sequence waits the delay, so its steps are placed from its own start: the dots
            // meet at the bounce, duration after it.
            if (delay > 0)
                seq.SetDelay(delay);

            // Tricks that are not left-or-right show both dots.
            if(bounceTrick.Parameters.side == TrickSide.Left || !bounceTrick.Definition.IsLeftOrRight)
            {
                _leftDot.gameObject.SetActive(true);
                _leftAccent.gameObject.SetActive(true);
                // The accent grows to 15×15 during the last 0.1 s before the dots meet.
                seq.Insert(duration - 0.1f, _leftAccent.DOSizeDelta(new Vector2(15,15), 0.1f));
                seq.Insert(0, _leftDot.DOLocalMoveX(0, duration).SetEase(Ease.Linear));
            }
            if(bounceTrick.Parameters.side == TrickSide.Right || !bounceTrick.Definition.IsLeftOrRight)
            {
                _rightDot.gameObject.SetActive(true);
                _rightAccent.gameObject.SetActive(true);
                seq.Insert(duration - 0.1f, _rightAccent.DOSizeDelta(new Vector2(15, 15), 0.1f));
                seq.Insert(0, _rightDot.DOLocalMoveX(0, duration).SetEase(Ease.Linear));
            }

            seq.Insert(0, _dotCanvasGroup.DOFade(1, 0.1f));
            // The dots fade out over the 0.1 s after they meet.
            seq.Insert(duration, _dotCanvasGroup.DOFade(0, 0.1f));

            seq.Play();

            // This returns the full time to the bounce, not the travel time, so Routine waits
            // until the fade-out is done.
            return timeDif;
        }

        private float ShowStallTrick(StallTrickState stallTrick)
        {
            ResetDots();

            float timeDif = stallTrick.SnapTime - Time.time;
            float duration = Mathf.Min(timeDif, maxTime);
            float delay = Mathf.Max(0, timeDif - maxTime);
            float endTime = timeDif + stallTrick.StallDuration;

            // The dots cross _offset in duration, so size is the distance covered during the
            // stall. Example: _offset 100, snap 0.4 s ahead and stall 0.2 s give speed 250 and
            // size 50. The move from -100 to 50 over 0.6 s keeps that same 250 speed.
            float travelSpeed = _offset/ duration;
            float size = travelSpeed * stallTrick.StallDuration;
            _leftDot.sizeDelta = new Vector2(size, _dotSize);
            _rightDot.sizeDelta = _leftDot.sizeDelta;

            var seq = DOTween.Sequence();
            seq.Insert(delay, _dotCanvasGroup.DOFade(1, 0.1f));
            // Fade-out starts at endTime, when the moves finish.
            seq.Insert(endTime, _dotCanvasGroup.DOFade(0, 0.1f));

            // A right or centre stall moves the left dot, and a left or centre stall moves the
            // right dot.
            if (stallTrick.Parameters.side == TrickSide.Right || stallTrick.Parameters.side == TrickSide.Center)
            {
                seq.Insert(delay, _leftDot.DOLocalMoveX(size, duration + stallTrick.StallDuration).SetEase(Ease.Linear));
                _leftDot.gameObject.SetActive(true);
            }
            if (stallTrick.Parameters.side == TrickSide.Left || stallTrick.Parameters.side == TrickSide.Center)
            {
                seq.Insert(delay, _rightDot.DOLocalMoveX(-size, duration + stallTrick.StallDuration).SetEase(Ease.Linear));
                _rightDot.gameObject.SetActive(true);
            }

            // ResetDots does not restore the dots' width, so the stretch is undone here once the
            // sequence completes.
            seq.OnComplete(() => {
                _leftDot.sizeDelta = new Vector2(_dotSize, _dotSize);
                _rightDot.sizeDelta = _leftDot.sizeDelta;
            });

            // The extra 0.1 s covers the fade-out, and Routine adds another 0.1 s on top.
            return endTime + 0.1f;
        }

        protected void ResetDots()
        {
            var pos = _leftDot.localPosition;
            // The dots start at -_offset and +_offset on x, with y and z unchanged.
            pos.x = -_offset;
            _leftDot.localPosition = pos;

            pos.x = _offset;
            _rightDot.localPosition = pos;

            _leftDot.gameObject.SetActive(false);
            _rightDot.gameObject.SetActive(false);

            _leftAccent.gameObject.SetActive(false);
            _rightAccent.gameObject.SetActive(false);
            // This undoes the 15×15 growth that a bounce animation gives the accents.
            _leftAccent.sizeDelta = new Vector2(_dotSize, _dotSize);
            _rightAccent.sizeDelta = _leftAccent.sizeDelta;
        }

        #endregion Private Members
    }
}
