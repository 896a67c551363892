/*
 * Serializable rate-us popup conditions; RemoteSettingsSystem overwrites every field from keys
 * that start with rateUs.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class RateUsConfig
	{
		public int minPlayerLevelForRateUs;
		public int minTricksInRoundForRateUsSuccess;
		public int minSuccessesForRateUs;
		public int timeDelayInSecondsBetweenRateUsPopups;
		public bool requireBeatingHighScoreForRateUs;
	}
}
