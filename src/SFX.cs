/*
 * Stores the sound-effects switch and applies it by setting the mixer's sfxVolume to 0 when on or
 * -80 when off.
 */
using UnityEngine;
using Zalvevex.Common;
using UnityEngine.Audio;

namespace Zalvevex
{
	public class SFX : BaseInitializable
	{
		private const string saveKey = "elmevex.sfx.enabled";
		[SerializeField]
		protected AudioMixer _audioMixer;

		private static SFX _instance;

		public override void Init()
		{
			_instance = this;
			IsEnabled = IsEnabled;
		}

		public static bool IsEnabled
		{
			get
			{
				return PersistentStorage.GetBool(saveKey, true);
			}
			set
			{
				// Until Init sets the instance, assignments are ignored and the value is not
				// saved.
				if (_instance != null)
				{
					_instance._audioMixer.SetFloat("sfxVolume", value ? 0 : -80);
					PersistentStorage.SetBool(saveKey, value);
				}
			}
		}

	}
}
