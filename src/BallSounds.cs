/*
 * Plays ball impact sounds through the SoundPlayer on the same object. A body-part touch plays a
 * random clip from the first entry whose bodyPart matches, at full volume. A ground bounce plays a
 * random ground clip with volume scaled by impact speed. Both paths share _lastSound, so any sound
 * blocks every other for minSoundDelay seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalvevex;

namespace Zalvevex
{
	public class BallSounds : Zalvevex.Common.Manager<BallSounds>
	{
		[System.Serializable]
		public class Body2Sound
		{
			public BodyPart bodyPart;
			public List<AudioClip> sounds;
		}

		public List<Body2Sound> bodySounds;
		public List<AudioClip> groundSounds;
		public float fallMinSqrSpeed;
		public float fallMaxSqrSpeed = 20f;
		public float minVolume = 0.2f;
		public float minSoundDelay = 0.5f;

		protected Common.SoundPlayer _soundPlayer;
		protected float _lastSound;

		protected override void Initialize()
		{
			_soundPlayer = GetComponent<Common.SoundPlayer>();
		}

		public void OnBodyPart(BodyPart bodyPart)
		{
			if (Time.time - _lastSound < minSoundDelay)
			{
				return;
			}

			foreach (var item in bodySounds)
			{
				if (item.bodyPart == bodyPart)
				{
					_soundPlayer.Volume = 1f;
					_soundPlayer.PlayRandomClip(item.sounds);
					_lastSound = Time.time;
					return;
				}
			}
		}

		public void OnGroundBounce(float sqrSpeed)
		{
			if (Time.time - _lastSound < minSoundDelay)
			{
				return;
			}

			// Volume maps squared speed linearly between the two bounds and never drops below
			// minVolume; with bounds 0 and 20, a sqrSpeed of 5 gives InverseLerp 0.25, which stays
			// 0.25 after the clamp.
			_soundPlayer.Volume = Mathf.Clamp(Mathf.InverseLerp(fallMinSqrSpeed, fallMaxSqrSpeed, sqrSpeed), minVolume, 1f);
			_soundPlayer.PlayRandomClip(groundSounds);
			_lastSound = Time.time;
		}
	}
}
