/*
 * Plays the win or loss clip through the shared UI sound player after _delay seconds; which clip
 * plays is fixed when Play is called.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.GUI;
using UnityEngine.UI;

namespace Zalvevex
{
	public class MatchSounds : MonoBehaviour
	{
		[SerializeField]
		protected AudioClip _winClip;
		[SerializeField]
		protected AudioClip _lostClip;
		[SerializeField]
		protected float _delay;

		public void Play(bool isWin)
		{
			Zalvevex.Common.Timer.InvokeDelayed(_delay, delegate { UISound.Player.PlayClip(isWin ? _winClip : _lostClip); });
		}
	}
}
