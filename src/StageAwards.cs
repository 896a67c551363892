/*
 * Awards experience when a campaign stage is completed. It scales the amount for grinding and for
 * a first perfect run, then passes it, plus any registered bonus callbacks, to ExperienceManager.
 * Level-up, trick-award and rate-us alerts are queued on AlertManager.
 */
using System;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {
	public class StageAwards : Manager<StageAwards> {
		[Serializable]
		public class StartPoints {
			public string locationId;
			public int startPoints;
		}

		/// <summary>
		/// Gets the base points and returns extra points to add on top.
		/// </summary>
		public delegate int ExpBonusCallback(int points);

		[SerializeField]
		protected int _skillPointStep;

		[SerializeField]
		protected int _stagesStep;

		[SerializeField]
		protected int _gemsForLevelUp = 10;

		[SerializeField]
		protected int _startingPoints;

		[SerializeField]
		protected float _perfectMultiplier;

		[SerializeField]
		protected float _grindFactor;

		protected const string completedStageReasonCode = "AwardReason_completedStage";
		protected const string saveKey = "elmevex.ratedUs";

		private List<ExpBonusCallback> _bonusCallbacks;

		protected static string CompletedStageReason {
			get { return LocalizationManager.GetLocalizedText(completedStageReasonCode); }
		}

		protected override void Initialize() {
			base.Initialize();
			_bonusCallbacks = new List<ExpBonusCallback>();
			CampaignMode.StageCompleted += HandleStageCompleted;
		}

		public void AddExperience(int points, bool isPerfect) {
			var bonus = 0;

			// Each callback sees the unbonused points, so the bonuses add together and do not
			// compound.
			foreach (var callback in _bonusCallbacks) {
				bonus += callback(points);
			}

			ExperienceManager.AddExperience(points + bonus, isPerfect);

			// Only one LevelUpAlert is queued at a time.
			if (ExperienceManager.CanLevelUp
			    && !Common.Manager<AlertManager>.Instance.HasAlertOfType(typeof(LevelUpAlert))) {
				Common.Manager<AlertManager>.Instance.EnqueueAlert(new LevelUpAlert(_gemsForLevelUp));
			}
		}

		public void RegisterBonusCallback(ExpBonusCallback callback) {
			_bonusCallbacks.Add(callback);
		}

		public void RemoveBonusCallback(ExpBonusCallback callback) {
			_bonusCallbacks.Remove(callback);
		}

		private void HandleStageCompleted(StageCompletedParams parms) {
			// Integer division throughout; a _stagesStep of 0 throws. Example: start 10, step 5,
			// stagesStep 2, stage 13 gives 13/3=4, then 4/2=2, so exp is 10+10=20.
			var exp = _startingPoints + _skillPointStep * (parms.stage.stageNumber / 3 / _stagesStep);

			if (parms.isFirstCompletition) {
				foreach (var trickItem in parms.stage.AllPastTricks) {
					AlertManager.Instance.EnqueueAlert(new TrickAward(trickItem, CompletedStageReason));
				}
			} else {
				// Repeat clears scale down by _grindFactor but never go below 1. With a factor of
				// 0.5, 20 becomes 10.
				exp = Mathf.Max(1, (int)(exp * _grindFactor));
			}

			if (parms.isFirstPerfect) {
				// With a multiplier of 0.5, 10 becomes 15.
				exp += (int)(exp * _perfectMultiplier);
			}

			AddExperience(exp, parms.isPerfect);

			var alreadyRated = PersistentStorage.GetBool(saveKey, false);

			// The prompt is queued on every clear of stage 15 until the saved flag is true.
			if (parms.stage.stageNumber == 15 && !alreadyRated) {
				AlertManager.Instance.EnqueueAlert(new RateUsAlert());
			}
		}
	}
}
