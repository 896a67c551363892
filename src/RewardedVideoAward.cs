/*
 * A button that offers a rewarded video only when the period has passed since the last reward and
 * an ad for the placement is ready. The check runs on each enable and shows or hides the button
 * through its CanvasGroup. A successful view queues an award, stores the current unbiased time
 * under a fixed key, and hides the button.
 */
using Zalvevex.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex {
	/// <summary>
	/// Shows a rewarded video offer once the period has passed and an ad is ready.
	/// </summary>
	public class RewardedVideoAward : MonoBehaviour {
		protected Button _button;
		protected CanvasGroup _canvasGroup;
		[Tooltip("How often the reward should be available? In seconds")]
		[SerializeField]
		protected float _period = 240f;
		[SerializeField]
		protected string _placementName = "RewardedAward";

		private const string saveKey = "elmevex.rewardedAward.lastTime";

		private void Awake() {
			_button = GetComponent<UnityEngine.UI.Button>();
			_canvasGroup = GetComponent<CanvasGroup>();
			_button.onClick.AddListener(Click);
		}

		private void OnEnable() {
			var lastTime = PersistentStorage.GetDate(saveKey);
			// Example: with the default 240 s period, a reward taken at time T makes the offer
			// visible again only after T + 240 s, and only while an ad is ready.
			var shouldBeShown = lastTime + TimeSpan.FromSeconds(_period) < UnbiasedTime.Instance.Now() && Manager<AdController>.Instance.IsRewardedAdReady(_placementName);
			_canvasGroup.interactable = shouldBeShown;
			_canvasGroup.alpha = shouldBeShown ? 1f : 0f;
		}

		private void Click() {
			Manager<AdController>.Instance.ShowRewardedVideo((isSucces) => {
				if (isSucces) {
					Manager<AlertManager>.Instance.EnqueueAlert(new AwardsPack(_placementName));
					PersistentStorage.SetDate(saveKey, UnbiasedTime.Instance.Now());
					_canvasGroup.interactable = false;
					_canvasGroup.alpha = 0f;
				}
			}, false, _placementName, false);
		}
	}
}
