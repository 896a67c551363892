/*
 * Drives trick preview audio on the shared UI player: a looping idle clip, then a turn clip that
 * first stops the player, and a move-out clip.
 */
using UnityEngine;
using Zalvevex.GUI;

namespace Zalvevex
{
	public class NewTrickSounds : MonoBehaviour
	{
		public AudioClip turnClip;
		public AudioClip moveClip;
		public AudioClip idleClip;
		public float idleVolume;

		public void PrePlay()
		{
			UISound.Player.PlayLoop(idleClip, idleVolume);
		}

		public void TurnSound()
		{
			UISound.Player.Stop();
			UISound.Player.PlayClip(turnClip);
		}

		public void MoveOutSound()
		{
			UISound.Player.PlayClip(moveClip);
		}
	}
}
