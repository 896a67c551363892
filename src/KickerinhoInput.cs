using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// The player's input: the kick buttons signal presses and releases here, and they reach the
	/// current trick through TrickManager only while input is active and not blocked.
	/// </summary>
	public static class KickerinhoInput
	{
		private static float _blockedUntil;

		/// <summary>
		/// Turned off while the kicker walks or a screen is still opening.
		/// </summary>
		public static bool IsActive { get; set; } = true;

		/// <summary>
		/// Drops every signal for the next seconds of game time; a later call replaces the block.
		/// </summary>
		public static void BlockForSeconds(float seconds)
		{
			_blockedUntil = Time.time + seconds;
		}

		public static void SignalButtonDown(bool isLeft)
		{
			if (IsAccepted)
				TrickManager.ProcessButtonDown(isLeft);
		}

		public static void SignalButtonUp(bool isLeft)
		{
			if (IsAccepted)
				TrickManager.ProcessButtonUp(isLeft);
		}

		private static bool IsAccepted
		{
			get { return IsActive && Time.time >= _blockedUntil; }
		}

		/// <summary>
		/// A new play session starts with input active and unblocked.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ResetState()
		{
			IsActive = true;
			_blockedUntil = 0f;
		}
	}
}
