/*
 * Controls background music with a stored on/off switch for the AudioSource and a mixer low-pass
 * filter. The filter tweens toward _cutOffFreq when the gameplay panel opens. It tweens back when
 * that panel closes or the main menu mode starts. Init must run before IsEnabled is set, since the
 * setter goes through the static instance.
 */
using UnityEngine;
using Zalvevex.Common;
using UnityEngine.Audio;
using DG.Tweening;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;

namespace Zalvevex
{
	public class Music : BaseInitializable
	{
		private const string saveKey = "elmevex.music.enabled";
		[SerializeField]
		protected AudioMixer _audioMixer;
		[SerializeField]
		protected float _cutOffFreq;

		private AudioSource _audioSource;
		private float _currentFreq;
		private Tween _tween;
		private static Music _instance;

		private void HandlePanelOpen(PanelOpenData data)
		{
			if (data.openedPanel is GamePlayPanel)
			{
				_tween.Restart();
			} 
			else if (data.closedPanel is GamePlayPanel)
			{
				_tween.PlayBackwards();
			} 
		}

		public override void Init()
		{
			PanelManager.PanelOpened += HandlePanelOpen;

			GameModeManager.ModeChanged += HandleModeChange;
			float f = 0f;

			if (_audioMixer.GetFloat("musicLowPass", out f))
			{
				Freq = f;
			}

			// The tween is not auto-killed and starts paused, so the same tween can be restarted
			// and reversed on every panel or mode change.
			_tween = DOTween.To(() => Freq, x => Freq = x, _cutOffFreq, 0.3f).SetAutoKill(false).Pause();
			_audioSource = GetComponent<AudioSource>();
			_instance = this;
			// Reapplies the stored setting to the AudioSource and starts playback if it is
			// enabled.
			IsEnabled = IsEnabled;
		}

		private void HandleModeChange(GameMode prev, GameMode next)
		{
			if (next is MainMenuMode)
			{
				_tween.PlayBackwards();
			}
		}

		public static bool IsEnabled
		{
			get
			{
				return PersistentStorage.GetBool(saveKey, true);
			}
			set
			{
				_instance._audioSource.enabled = value;
				PersistentStorage.SetBool(saveKey, value);

				if (_instance._audioSource.enabled)
				{
					_instance._audioSource.Play();
				}
			}
		}

		private float Freq
		{
			get{ return _currentFreq; }
			set
			{
				_currentFreq = value;
				_audioMixer.SetFloat("musicLowPass", _currentFreq);
			}
		}
	}
}
