/*
 * Serializable holder for a single int, unlockLevel, for the social panel lock.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class LockSocialPanelConfig
	{
		public int unlockLevel;
	}
}
