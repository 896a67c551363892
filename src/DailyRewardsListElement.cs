/*
 * Renders one day slot of the daily rewards list. Its icon and text come from the first reward in
 * a group, and its background and overlays come from the reward state. A ready slot pulses its
 * background repeatedly. The pulse is one scale-up-and-back tween reused for the object's
 * lifetime; it chains to itself through a delayed timer task, which each state change aborts.
 */
namespace Zalvevex
{
    using Common;
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class DailyRewardsListElement : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI _rewardDescription;

        [SerializeField]
        protected Image _rewardImage;

        [SerializeField]
        protected Image _background;

        [SerializeField]
        protected GameObject _taken;

        [SerializeField]
        protected StoperIndicator _timer;

        [SerializeField]
        protected Sprite _backgroundInactive;

        [SerializeField]
        protected Sprite _backgroundActive;

        Tween _rewardReadyTween;
        Common.Timer.Task _tweenTimerTask;

        void Awake()
        {
            // The tween scales to 1.5 and back over 0.15 s each way. SetAutoKill(false) keeps it
            // for reuse, SetUpdate(true) makes it ignore Time.timeScale, and it stays paused until
            // a Ready state restarts it.
            _rewardReadyTween = _background.transform.DOScale(1.5f, 0.15f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).SetUpdate(true).Pause();
            _rewardReadyTween.OnComplete(() => {
                // Any pending restart is aborted first, so at most one delayed restart is
                // scheduled at a time.
                if (_tweenTimerTask != null) {
                    _tweenTimerTask.Abort();
                }

                // After each pulse it waits 0.5 s and then replays, so a pulse starts every 0.15*2
                // + 0.5 = 0.8 s until SetRewardState aborts the task.
                _tweenTimerTask = Common.Timer.InvokeDelayed(0.5f, () => {
                    _rewardReadyTween.Restart(true);
                }, false);
            });
        }

        public void SetRewardState(RewardState aRewardState)
        {
            // The pending restart must be cancelled here, or a slot that just left Ready would
            // start pulsing again after the delay.
            if (_tweenTimerTask != null) {
                _tweenTimerTask.Abort();
            }

            if (aRewardState == RewardState.Ready) {
                _background.sprite = _backgroundActive;
                _rewardReadyTween.Restart(true);
            }
            else {
                _background.sprite = _backgroundInactive;
                // Rewind snaps the background back to its starting scale and leaves the tween
                // paused, so its OnComplete does not fire.
                _rewardReadyTween.Rewind(true);
            }
            _taken.SetActive(aRewardState == RewardState.Taken);
            _timer.SetActive(aRewardState == RewardState.Current);
        }

        public void SetRewardTime(DateTime aTime)
        {
            _timer.SetTime(aTime);
        }

        public void SetReward(IEnumerable<DailyRewardsElement> aRewards)
        {
            // First() throws on an empty sequence. Only the first element's type chooses the
            // branch, and only the Item branch reads the other elements.
            DailyRewardsElement firstRewards = aRewards.First();
            // There is no default case, so reward types not listed here keep the previous sprite
            // and text.
            switch (firstRewards.rewardType) {
                case RewardType.Gem:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardSackOfGems");
                    _rewardDescription.text = LocalizationManager.GetLocalizedText("dailyRewardSackOfGems");
                    break;
                case RewardType.Coin:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardSackOfCoins");
                    _rewardDescription.text = LocalizationManager.GetLocalizedText("dailyRewardSackOfCoins");
                    break;
                case RewardType.PowerUp:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardRandomPowerUp");
                    _rewardDescription.text = LocalizationManager.GetLocalizedText("dailyRewardRandomPowerUp");
                    break;
                case RewardType.PowerUps:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardPackPowerUps");
                    _rewardDescription.text = LocalizationManager.GetLocalizedText("dailyRewardPackPowerUps");
                    break;
                case RewardType.Item:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardItem");
                    String itemsDescription = String.Empty;
                    // Every Item element becomes one "category: name" line, and non-Item elements
                    // in a mixed group are skipped. A name not found as an appearance item is
                    // looked up as a ball.
                    foreach (DailyRewardsElement element in aRewards) {
                        if (element.rewardType == RewardType.Item) {
                            AppearanceAsset item = Manager<AppearanceManager>.Instance.GetItemByName(element.value);
                            if (item != null)
                                itemsDescription += LocalizationManager.GetLocalizedText("Category_" + item.Category) + ": " + item.LocalizedName + "\n";
                            else
                                itemsDescription += LocalizationManager.GetLocalizedText("Category_Ball") + ": " + BallController.Instance.GetBallByName(element.value).LocalizedName + "\n"; 
                        }
                    }
                    // Removes the trailing newline, so "A: x\nB: y\n" becomes "A: x\nB: y". At
                    // least one line exists here because the first element is an Item.
                    itemsDescription = itemsDescription.Substring(0, itemsDescription.Length - 1);
                    _rewardDescription.text = itemsDescription;
                    break;
                case RewardType.XP:
                    _rewardImage.sprite = SpriteDictionary.GetById("dailyRewardExp");
                    _rewardDescription.text = LocalizationManager.GetLocalizedText("dailyRewardExp");
                    break;
            }
        }
    }
}
