/*
 * Shows why a trick was missed as a text label that fades in over 0.5 s, holds for 2 s and fades
 * out. For wrong-input failures it also flashes the left and/or right tap hint images, depending
 * on the current trick's side.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex
{
    public class TimingLabel : MonoBehaviour
    {
        [SerializeField]
        protected Image _leftTap;
        [SerializeField]
        protected Image _rightTap;

        private Text _label;

        void Start()
        {
            _label = GetComponent<Text>();
            // Subtracting Color.black (0,0,0,1) sets alpha to zero and keeps the RGB values, so
            // the label starts invisible.
            _label.color = _label.color - Color.black;
            RoundManager.TrickMissed.Add(RoundManager_TrickMissed);
        }

        void OnDestroy()
        {
            RoundManager.TrickMissed.Remove(RoundManager_TrickMissed);
        }

        private void RoundManager_TrickMissed(FailReason reason)
        {
            _label.text = reason.ToString();

            // Animation
            var seq = DOTween.Sequence();
            seq.Append(_label.DOFade(1f, 0.5f));
            seq.AppendInterval(2f);
            seq.Append(_label.DOFade(0f, 0.5f));

            if (reason == FailReason.WrongInput && _leftTap != null && _rightTap != null)
            {
                // A side that is neither Right nor Left passes both checks and flashes both hints.
                if (TrickManager.CurrentState.Parameters.side != TrickSide.Right)
                {
                    // The hint fades in from 0 to 0.5 s and out from 1 to 1.5 s, inside the
                    // label's 3 s sequence.
                    seq.Insert(0, _leftTap.DOFade(1f, .5f));
                    seq.Insert(1f, _leftTap.DOFade(0, 0.5f));
                }

                if (TrickManager.CurrentState.Parameters.side != TrickSide.Left)
                {
                    seq.Insert(0, _rightTap.DOFade(1f, .5f));
                    seq.Insert(1f, _rightTap.DOFade(0, 0.5f));
                }
            }

            seq.Play();
        }
    }
}
