/*
 * In endless mode, shows how many points the player still needs to pass the next friend's high
 * score, along with that friend's avatar. Round events drive it: a made trick rechecks the target
 * against the current score, a missed trick hides it at once, and a round start clears it. A
 * reusable paused tween fades it in, and plays in reverse to fade it back out.
 */
using Zalvevex.Common;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class FriendHighscore : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _friendHighScoreLabel;
        [SerializeField] protected Image _friendHighScoreAvatar;
        [SerializeField] protected AudioClip _displayClip;
        [SerializeField] protected AudioClip _beatClip;

        [SerializeField] protected int _minPointDelta = 10;
        [SerializeField] protected float _displayClipVol = 1f;
        [SerializeField] protected float _beatClipVol = 1f;

        private int _friendHighScore;
        private CanvasGroup _canvasGroup;
        private Transform _transform;
        private Tween _fadeTween;

        void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _transform = transform;
            Reset();

            RoundManager.TrickMade.Add(OnTricksMadeChanged);
            RoundManager.TrickMissed.Add(RoundManager_TrickMissed);
            RoundManager.Started.Add(OnStageStart);

            // Auto-kill is off so the same tween can be restarted and reversed for the life of the
            // component.
            _fadeTween = _canvasGroup.DOFade(1, 0.15f).SetEase(Ease.Linear).SetAutoKill(false).Pause();
        }

        void RoundManager_TrickMissed(FailReason obj)
        {
            if (GameModeManager.CurrentMode != GameMode<EndlessMode>.Instance)
                return;

            _canvasGroup.alpha = 0f;
        }

        void OnStageStart()
        {
            if (GameModeManager.CurrentMode != GameMode<EndlessMode>.Instance)
                return;

            Reset();
        }

        void OnTricksMadeChanged(RoundManager.TrickMadeData data)
        {
            if (GameModeManager.CurrentMode != GameMode<EndlessMode>.Instance)
                return;

            SetFriendHighScore(RoundManager.Score.Value);
        }

        void OnDestroy()
        {
            RoundManager.TrickMade.Remove(OnTricksMadeChanged);
            RoundManager.TrickMissed.Remove(RoundManager_TrickMissed);
            RoundManager.Started.Remove(OnStageStart);
        }

        private void Reset()
        {
            _canvasGroup.alpha = 0;
            // int.MaxValue marks that no friend target is held yet.
            _friendHighScore = int.MaxValue;
            _friendHighScoreAvatar.sprite = null;
            _fadeTween.Goto(0, false);
        }

        private void SetFriendHighScore(int myScore)
        {
            var result = _friendHighScore;
            // result is passed by ref, so after the call it may hold a different friend score than
            // the stored target.
            var avatar = Manager<FriendsManager>.Instance.GetAvatarForHighScore(myScore, ref result);

            // The beat clip sounds when the score reaches the stored target while the widget is
            // visible.
            if (myScore >= _friendHighScore && _friendHighScore > 0 && _canvasGroup.alpha > 0)
                UISound.Player.PlayClip(_beatClip, _beatClipVol, true);

            // The widget shows only when the gap is within _minPointDelta. A score of 95 against a
            // friend score of 100 gives a gap of 5, which is within the default 10.
            if (result - myScore <= _minPointDelta && result > 0)
            {
                if (result != _friendHighScore && _friendHighScore > 0)
                    _transform.DOScale(0.8f, 0.7f).From().SetEase(Ease.OutElastic);

                _friendHighScoreAvatar.sprite = avatar;
                _friendHighScoreLabel.text = (result - myScore).ToString();
                if (_canvasGroup.alpha == 0)
                {
                    _fadeTween.Restart(true);
                    UISound.Player.PlayClip(_displayClip, _displayClipVol, true);
                }
                _friendHighScore = result;
            }
            else if (_canvasGroup.alpha > 0f)
            {
                _fadeTween.PlayBackwards();
                _friendHighScoreAvatar.sprite = null;
            }
        }
    }
}
