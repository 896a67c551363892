/*
 * Plays footstep sounds on trigger contacts: entering a trigger plays the main sound and leaving
 * it plays the alternative.
 */
using UnityEngine;
using Zalvevex;
using Zalvevex.Common;

namespace Zalvevex
{
	[RequireComponent(typeof(SoundPlayer))]
	public class FootStepCollider : BaseInitializable
	{
		private SoundPlayer _soundPlayer;

		public override void Init()
		{
			_soundPlayer.Audio.mute = false;
		}
			
		protected override void Awake()
		{
			base.Awake();
			_soundPlayer = GetComponent<SoundPlayer>();
			// Muted from Awake until Init, so any contact before initialization stays silent.
			_soundPlayer.Audio.mute = true;
		}

		private void OnTriggerEnter(Collider other)
		{
			_soundPlayer.Play(true);	
		}

		private void OnTriggerExit(Collider other)
		{
			_soundPlayer.PlayAlternative();
		}
	}
}
