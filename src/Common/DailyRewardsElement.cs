/*
 * One configured daily reward: its day number, reward kind and value string.
 */
using System;

namespace Zalvevex.Common
{
	[Serializable]
	public class DailyRewardsElement
	{
		public int day;
		public RewardType rewardType;
		public string value;
	}
}
