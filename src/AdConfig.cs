/*
 * Serializable ad pacing numbers; RemoteSettingsSystem overwrites every field from remote keys,
 * and trickTreshold is read from the key adTrickTreshold.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class AdConfig
	{
		//configurable ad parameters
		public int interstitialStage2InterstitialsCount;
		public int interstitialStage3InterstitialsCount;
		public int interstitialStage2GamesCount;
		public int interstitialStage3GamesCount;
		public int minGamesBetweenIntestitials;
		public float minSecondsBetweenInterstitials;
		public int trickTreshold;
	}
}
