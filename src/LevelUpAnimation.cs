/*
 * Level-up splash: Init shows the current level, and start plays a sound. After _changeLevelDelay
 * it applies every pending level-up and shows the new level. The int passed to Init goes only to
 * the base Init.
 */
using TMPro;
using UnityEngine;
using Zalvevex.Common;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex
{
	public class LevelUpAnimation : SplashAnimation<int>
	{
		[SerializeField]
		protected float _changeLevelDelay;
		
		[SerializeField]
		protected TextMeshProUGUI _levelLabel;
		
		[SerializeField]
		protected AudioClip _sound;
		
		[SerializeField]
		protected float _soundVolume;

		public override void Init(int data)
		{
			base.Init(data);
			
			_levelLabel.text = ExperienceManager.Level.ToString();
		}
		
		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);
			
			UISound.Player.PlayClip(_sound, _soundVolume);

			Timer.InvokeDelayed(_changeLevelDelay, () =>
			{
				// Loops so that several levels earned at once are all applied; the label then
				// shows the final level, for example 4 becoming 6.
				while (ExperienceManager.CanLevelUp)
				{
					ExperienceManager.LevelUp();
				}
				_levelLabel.text = ExperienceManager.Level.ToString();
			});
		}
	}
}
