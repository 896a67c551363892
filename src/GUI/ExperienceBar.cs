/*
 * Shows the player's level and progress within that level as a label, a text and a filled image.
 * Points holds progress counted from the start of the current level, and its setter redraws both
 * text and fill, so DOTween animates the bar by driving that property. Awake subscribes to storage
 * load, point gain and level-up and draws once; OnDestroy unsubscribes.
 */
using System;
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Timer = Zalvevex.Common.Timer;

namespace Zalvevex.GUI
{
	public class ExperienceBar : MonoBehaviour
	{
		public Image fill;
		public TextMeshProUGUI levelLabel;
		public TextMeshProUGUI pointsLabel;
		public float perfectAnimationDelay = 0.3f;
		private int _pointCache;

		private Transform _particleTransform;
		private AddCurrencyAnimation _animation;

		/// <summary>
		/// Static, so every bar shares it; the next gain animation uses it as the origin and then
		/// clears it.
		/// </summary>
		private static Transform _clickSource;

		private void Awake()
		{
			PersistentStorage.Loaded.Add(Refresh);
			ExperienceManager.PointsGained += ExpGain;
			ExperienceManager.LeveledUp += HandleLevelUp;
			_animation = GetComponent<AddCurrencyAnimation>();
			Refresh();

		}

		private void OnDestroy()
		{
			PersistentStorage.Loaded.Remove(Refresh);
			ExperienceManager.PointsGained -= ExpGain;
			ExperienceManager.LeveledUp -= HandleLevelUp;
		}

		private void HandleLevelUp(LevelUpData obj)
		{
			levelLabel.text = ExperienceManager.Level.ToString();
			// Progress restarts from zero and tweens up to the surplus above the new level's
			// threshold. With a threshold of 100 and 130 points it tweens from 0 to 30 over 0.5
			// seconds.
			Points = 0;
			DOTween.To(()=> Points, x=> Points = x, ExperienceManager.Points - ExperienceManager.PointsForLevel(ExperienceManager.Level), 0.5f).SetEase(Ease.OutQuart);
			// From() makes the label grow from scale 0 back to its current scale.
			levelLabel.transform.DOScale(0, 0.7f).From().SetEase(Ease.OutElastic);
		}

		public static void SetClickSource(Transform aClickSource)
		{
			_clickSource = aClickSource;
		}

		private void ExpGain(ExpPointGainData pointData)
		{

			if (_animation == null)
				return;

			Action startAnimation = delegate
			{
				_animation.Show(pointData.currentPoints - pointData.prevPoints, _clickSource);
				_clickSource = null;
				// The bar tween waits CurencyAnimTime, so it starts after the currency animation's
				// delay.
				DOTween.To(() => Points, x => Points = x, pointData.currentPoints - ExperienceManager.PointsForLevel(ExperienceManager.Level), 0.5f).SetDelay(_animation.CurencyAnimTime).SetEase(Ease.OutQuart);
			};

			if (pointData.forPerfectChallenge)
			{
				Timer.InvokeDelayed(perfectAnimationDelay, startAnimation, false);
			}
			else
			{
				startAnimation();
			}
		}



		private void Refresh()
		{
			int lvlFullPoints = ExperienceManager.PointsForNextLevel() - ExperienceManager.PointsForLevel(ExperienceManager.Level);
			Points = ExperienceManager.Points - ExperienceManager.PointsForLevel(ExperienceManager.Level);
			levelLabel.text = ExperienceManager.Level.ToString();
		}

		private int Points
		{
			get { return _pointCache; }
			set
			{
				_pointCache = value;
				int lvlFullPoints = ExperienceManager.PointsForNextLevel() - ExperienceManager.PointsForLevel(ExperienceManager.Level);
				pointsLabel.text =  _pointCache + "/" + lvlFullPoints;
				// The float cast keeps the ratio from truncating to 0. Progress 30 of 120 shows
				// "30/120" and a fill of 0.25.
				fill.fillAmount = (float)_pointCache / lvlFullPoints;
			}
		}
	}
}
