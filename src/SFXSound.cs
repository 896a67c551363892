/*
 * Exposes the SoundPlayer on its object through a static accessor and plays random stall clips;
 * both need Init first.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	public class SFXSound : BaseInitializable
	{
		[SerializeField]
		protected AudioClip[] _stallSounds;

		private SoundPlayer _player;

		private static SFXSound _instance;

		public override void Init()
		{
			_player = GetComponent<SoundPlayer>();
			_instance = this;
		}

		public static SoundPlayer Player
		{
			get { return _instance._player; }
		}


		public static void PlayStall()
		{
			// The integer Random.Range excludes its upper bound, so every index it returns is
			// valid.
			var clip = _instance._stallSounds[UnityEngine.Random.Range(0, _instance._stallSounds.Length)];
			Player.PlayClip(clip);
		}
	}
}
