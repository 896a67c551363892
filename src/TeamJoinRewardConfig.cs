/*
 * Serializable holder for a single reward name string, rewardName.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class TeamJoinRewardConfig
	{
		public string rewardName;
	}
}
