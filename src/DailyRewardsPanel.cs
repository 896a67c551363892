/*
 * Daily rewards screen showing seven slots for the current week and a pulsing claim button while a
 * reward is ready. Initialize wires the pulse tween, the claim handler and the manager's taken and
 * ready events, each ending in refresh, which alone rebuilds slot states and button visibility.
 * Claiming sets the slot as the source for the XP or currency animation, then item rewards go to
 * DailyRewardsPopup while other queued alerts play through ShrekinhioAlertManager before the panel
 * reopens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex
{
	public class DailyRewardsPanel : BlurredPanel
	{
		[SerializeField]
		protected Transform _buttonContainer;

		[SerializeField]
		protected Panel _alertPanel;

		[SerializeField]
		protected Button _claimButton;

		[SerializeField]
		protected TMPro.TextMeshProUGUI _claimButtonText;

		[SerializeField]
		protected GUI.DailyRewardsPopup _dailyRewardsPopup;

		protected DailyRewardsListElement[] _claimReward = new DailyRewardsListElement[7];

		private DG.Tweening.Tween _claimButtonTextTween;
		private Timer.Task _tweenTimerTask;

		public override void Initialize(PanelManager manager)
		{
			base.Initialize(manager);

			// Scales the label to 1.5 and back over 0.3 s on unscaled time; auto-kill is off so
			// the same tween can be restarted again and again.
			_claimButtonTextTween = _claimButtonText.transform.DOScale(1.5f, 0.15f)
				.SetEase(DG.Tweening.Ease.InOutSine)
				.SetLoops(2, DG.Tweening.LoopType.Yoyo)
				.SetUpdate(true)
				.SetAutoKill(false);

			// Each finished pulse schedules a restart after 0.5 s, giving a repeating pulse; any
			// pending restart is aborted first so two never stack.
			_claimButtonTextTween.OnComplete
			(
				delegate()
				{ 
					if(_tweenTimerTask != null)
					{
						_tweenTimerTask.Abort();
					}
					_tweenTimerTask = Timer.InvokeDelayed(0.5f, delegate(){ _claimButtonTextTween.Restart();}, false);
				}
			);

			// Slots come in hierarchy order and are indexed 0 to 6 as days 1 to 7 of the week, so
			// the container needs at least seven of them.
			_claimReward = _buttonContainer.GetComponentsInChildren<DailyRewardsListElement>();
			_claimButton.onClick.AddListener
			(
				delegate()
				{
					// Reward and click source are taken before claimReward is called; with
					// RewardNum 10 the slot index is 2, and First throws if that day has no entry.
					Transform trans = _claimReward[(DailyRewardsManager.Instance.RewardNum - 1) % 7].transform;
					var rewards = DailyRewardsManager.Instance.getReward(DailyRewardsManager.Instance.RewardNum);
					var reward = rewards.First();
					switch(reward.rewardType)
					{
					case RewardType.XP:
						GUI.ExperienceBar.SetClickSource(trans);
						break;
					case RewardType.Coin:
					case RewardType.Gem:
						CurrencyLabel.SetClickSource(trans);
						break;
					}

					DailyRewardsManager.Instance.claimReward();

					// Item rewards open the popup to offer equipping; otherwise any queued alerts
					// are played.
					if(reward.rewardType == RewardType.Item)
					{
						_dailyRewardsPopup.Open();
						_dailyRewardsPopup.ShowRewards(rewards);
					}
					else if(!ShrekinhioAlertManager.Instance.IsEmpty)
					{
						if(reward.rewardType == RewardType.XP)
						{ // анимация не позволяет показать окно сразу
							Timer.InvokeDelayed(1.9f, showRewards);
						}
						else
						{
							showRewards();
						}
					}
					refresh();
				}
			);

			refresh();

			// Rewind returns the label to normal scale before refresh decides whether to pulse
			// again.
			DailyRewardsManager.Instance.onDailyRewardTaken += delegate() 
			{
				_claimButtonTextTween.Rewind();
				refresh();
			};
			DailyRewardsManager.Instance.onDailyRewardReady += refresh;
		}

		public override void OnOpen()
		{
			base.OnOpen();
			// A missed day shows the popup instead; its Close decides whether the streak is kept.
			if(DailyRewardsManager.Instance.isRewardMissed())
			{
				_dailyRewardsPopup.Open();
				_dailyRewardsPopup.ShowRewardMissed();
			}
			else
			{
				refresh();
			}
		}
	
		/// <summary>
		/// Refreshes on resume so slot states and the countdown catch up after the pause.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if(!pauseStatus)
			{
				refresh();
			}
		}

		private void showRewards()
		{
			// Skipped when the panel is no longer active, e.g. closed during the 1.9 s XP delay;
			// after every alert plays the panel reopens.
			if(isActiveAndEnabled) 
			{
				_alertPanel.Open();
				Timer.InvokeDelayed(0.3f, delegate()
				{
					ShrekinhioAlertManager.Instance.ShowAll(delegate()
					{
						Open();
					});
				});
			}
		}

		public void refresh()
		{	
			// Drops any pending tween restart; it is re-armed below only while a reward is ready.
			if(_tweenTimerTask != null)
			{
				_tweenTimerTask.Abort();
			}

			if(DailyRewardsManager.Instance.isRewardReady)
			{
				_claimButton.gameObject.SetActive(true);
				_claimButtonTextTween.Restart();
			}
			else
			{
				_claimButton.gameObject.SetActive(false);
			}

			// With RewardNum 10, num is 2 and week 1: slots show days 8 to 14, slots 0 and 1 are
			// taken, slot 2 is ready or counting down, and slots 3 to 6 are future.
			int num = (DailyRewardsManager.Instance.RewardNum -1 ) % 7;
			int week = (DailyRewardsManager.Instance.RewardNum - 1) / 7;

			for (int i = 0; i < 7; i++) 
			{
				_claimReward[i].SetReward(DailyRewardsManager.Instance.getReward(week * 7 + i + 1));
				if(i < num)
					_claimReward[i].SetRewardState(RewardState.Taken);
				else if(i > num)
					_claimReward[i].SetRewardState(RewardState.Future);
				else if(DailyRewardsManager.Instance.isRewardReady)
					_claimReward[i].SetRewardState(RewardState.Ready);
				else
				{
					_claimReward[i].SetRewardState(RewardState.Current);
					_claimReward[i].SetRewardTime(DailyRewardsManager.Instance.NextRewardTime);
				}
			}
		}
	}
}
