/*
 * Makes a button pulse by shrinking to 0.7 scale and back while the daily reward manager reports a
 * reward ready. The pulse pauses while the button is pressed and eases back to full size once the
 * reward is taken. Manager and button events are hooked on first enable, and the manager handlers
 * are removed on destroy.
 */
namespace Zalvevex.GUI
{
    using Common;
    using DG.Tweening;
    using UnityEngine;

    public class DailyRewardsButtonPulse : MonoBehaviour
    {
        const float _tweenScale = 0.7f;
        const float _tweenTime = 0.4f;

        [SerializeField]
        protected ButtonTween _button;

        RectTransform _transform;
        Tween _tweenDown;
        bool _initialized;
        bool _isPressed;

        protected void Init()
        {
            if (_initialized) {
                return;
            }

            // Init runs once per component; the manager's handlers are removed when it is destroyed.
            Manager<DailyRewardsManager>.Instance.onDailyRewardReady += DailyRewardReady_delegate;
            Manager<DailyRewardsManager>.Instance.onDailyRewardTaken += DailyRewardTaken_delegate;

            _button.onPointerDown += OnPointerDown_delegate;
            _button.onPointerUp += OnPointerUp_delegate;

            _transform = GetComponent<RectTransform>();
            // One shrink-and-return cycle, 0.4 s each way, kept for reuse. OnComplete calls
            // StartTween, so the cycle repeats only while isRewardReady stays true.
            _tweenDown = _transform.DOScale(_tweenScale, _tweenTime).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).SetUpdate(true).Pause();
            _tweenDown.OnComplete(StartTween);
            StartTween();
            
            _initialized = true;
        }

        public void StartTween()
        {
            if (Manager<DailyRewardsManager>.Instance.isRewardReady) {
                _tweenDown.Restart(true);
            }
        }

        public void OnPointerDown_delegate()
        {
            _tweenDown.Pause();
            _isPressed = true;
        }

        public void OnPointerUp_delegate()
        {
            _isPressed = false;
            if (Manager<DailyRewardsManager>.Instance.isRewardReady) {
                // On release the button returns to full size in 0.15 s, a tween that is discarded
                // afterwards, and then the pulse resumes through StartTween.
                Tween upTween = _transform.DOScale(1f, 0.15f).SetEase(Ease.InOutSine).SetAutoKill(true).SetUpdate(true).Pause();
                upTween.OnComplete(StartTween);
                upTween.Restart(true);
            }
        }

        void DailyRewardTaken_delegate()
        {
            // The return time is scaled by how far the button is shrunk, so the speed matches the
            // pulse. At scale 0.85 the delay is 0.4*0.15/0.3 = 0.2 s, and at scale 1 it is 0.
            var delay = _tweenTime * (1 - _transform.localScale.x)/(1 - _tweenScale);
            _tweenDown.Pause();
            _transform.DOScale(1, delay).SetEase(Ease.OutSine).SetAutoKill(true).SetUpdate(true).Play();
        }

        void DailyRewardReady_delegate()
        {
            // Does nothing while the button is pressed, since release resumes the pulse, or while
            // it is already pulsing, so a running cycle is not restarted.
            if (!_isPressed && !_tweenDown.IsPlaying()) {
                _tweenDown.Restart(true);
            }
        }

        void OnEnable()
        {
            Init();
        }

        void OnDestroy()
        {
            if (Manager<DailyRewardsManager>.HasInstance)
            {
                Manager<DailyRewardsManager>.Instance.onDailyRewardReady -= DailyRewardReady_delegate;
                Manager<DailyRewardsManager>.Instance.onDailyRewardTaken -= DailyRewardTaken_delegate;
            }
        }
    }
}
