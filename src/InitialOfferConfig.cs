/*
 * Serializable reminder timeout and reward ball name for the initial offer.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class InitialOfferConfig
	{
		public int rewardReminderTimeout;
		public string rewardBallName;
	}
}
