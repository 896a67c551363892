/*
 * Serializable revive tuning values; RemoteSettingsSystem overwrites only trickTreshold and
 * modalDisplayDuration, both from keys with a revive prefix.
 */
using System;
using UnityEngine;

namespace Zalvevex
{
	[Serializable]
	public class ReviveConfig
	{

	public int trickTreshold;
	public float modalDisplayDuration;
	public float countdownDuration;
	public float focusDropDelay;
	public int revivesPerRound;
	public int gemPrice;
	public int priceMultiplier;
	public string specialOfferProductId;
	}
}
