/*
 * Serializable switch that RemoteSettingsSystem overwrites from the key analytics.roundEndEnabled.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class AnalyticsConfig
	{
		public bool roundEndEnabled;
	}
}
