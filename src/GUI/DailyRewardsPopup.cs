/*
 * Popup used by the daily rewards screen in two modes, each rebinding the positive button.
 * ShowRewardMissed offers to keep the streak for gems, and unless the player pays, Close reports
 * the reward as missed. ShowRewards lists item rewards and offers to equip them. Close always
 * opens _openOnExit if it is not active, then hides the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
	public class DailyRewardsPopup : BlurredPanel
	{
		[SerializeField]
		protected Button _buttonPositive;

		[SerializeField]
		protected TextMeshProUGUI _headerText;
		[SerializeField]
		protected Image _contentImage;
		[SerializeField]
		protected TextMeshProUGUI _contentText;
		[SerializeField]
		protected TextMeshProUGUI _positiveText;
		[SerializeField]
		protected TextMeshProUGUI _negativeText;

		/// <summary>
		/// Base streak price, scaled by how many days of the current week were already claimed.
		/// </summary>
		private Price _continuePrice = new Price{coins = 0, gems = 10};
		private Price _finalContinuePrice;

		[SerializeField]
		protected Zalvevex.Common.GUI.Panel _openOnExit;

		private bool _cancelStreak;

		private IEnumerable<DailyRewardsElement> _rewards;

		public void ShowRewardMissed()
		{
			// Set first so that any way of closing without paying ends the streak.
			_cancelStreak = true;
			_buttonPositive.onClick.RemoveAllListeners();
			_buttonPositive.onClick.AddListener(continueDailyRewardStreak);
			_headerText.text = LocalizationManager.GetLocalizedText("DAILY_REWARD_MISSED_HEADER");
			_contentText.text = LocalizationManager.GetLocalizedText("DAILY_REWARD_MISSED");
			// With RewardNum 4 the multiplier is 3; on the first day of a week it is 0.
			_finalContinuePrice = (DailyRewardsManager.Instance.RewardNum - 1) % 7 * _continuePrice;
			_positiveText.text = LocalizationManager.GetLocalizedText("DAILY_REWARD_CONTINUE")+" " +_finalContinuePrice.gems +"<sprite name=Diamond>";
			_negativeText.text = LocalizationManager.GetLocalizedText("Ok");
			_contentImage.sprite = SpriteDictionary.GetById("dailyRewardMissed");
		}

		private void continueDailyRewardStreak()
		{
			// Paying saves the reward and clears the miss flag before Close; otherwise the store
			// opens and the popup stays.
			if(_finalContinuePrice.IsAffordable)
			{
				CurrencyManager.MakePurchase(_finalContinuePrice);
				DailyRewardsManager.Instance.saveReward();
				_cancelStreak = false;
				Close();
			}
			else
			{
				InAppPanel.Show();
			}
		}

		public void ShowRewards(IEnumerable<DailyRewardsElement> aRewards)
		{
			_rewards = aRewards;
			// Builds a comma list from Item entries only; names not found as appearances are
			// looked up as balls.
			string reward = string.Empty;
			foreach(var r in aRewards)
			{
				if(r.rewardType == RewardType.Item)
				{
					AppearanceAsset appearance = AppearanceManager.Instance.GetItemByName(r.value);
					if(appearance)
						reward += LocalizationManager.GetLocalizedText("Category_" + appearance.Category) +": "+ appearance.LocalizedName +", ";
					else
						reward += LocalizationManager.GetLocalizedText("Category_Ball") +": "+ BallController.Instance.GetBallByName(r.value).LocalizedName +", ";
				}
			}
			// Drops the trailing separator, so at least one Item entry is needed or Substring
			// throws.
			reward = reward.Substring(0,reward.Length-2);

			_headerText.text = LocalizationManager.GetLocalizedText("DAILY_REWARD_GAINED_ITEM_HEADER");
			_contentText.text = String.Format(LocalizationManager.GetLocalizedText("DAILY_REWARD_GAINED_ITEM"),reward) ;
			_positiveText.text = LocalizationManager.GetLocalizedText("YES");
			_negativeText.text = LocalizationManager.GetLocalizedText("NO");
			_contentImage.sprite = SpriteDictionary.GetById("dailyRewardItem");
			_cancelStreak = false;
			_buttonPositive.onClick.RemoveAllListeners();
			_buttonPositive.onClick.AddListener(equipNewItem);
		}
		
		/// <summary>
		/// Equips each Item entry from the last ShowRewards call, as appearance or ball, then
		/// closes.
		/// </summary>
		private void equipNewItem()
		{
			foreach(var r in _rewards)
			{
				if(r.rewardType == RewardType.Item)
				{
					AppearanceAsset appearance = AppearanceManager.Instance.GetItemByName(r.value);
					if(appearance)
						AppearanceManager.Instance.Equip(appearance);
					else
						BallController.Instance.EquipBall(BallController.Instance.GetBallByName(r.value));
				}
			}
			Close();
		}
		
		public void Close()
		{
			// True only after ShowRewardMissed without a paid continuation.
			if(_cancelStreak)
			{
				DailyRewardsManager.Instance.missReward();
			}
			if(!_openOnExit.isActiveAndEnabled)
			{
				_openOnExit.Open();
			}
			gameObject.SetActive(false);
		}
	}
}
