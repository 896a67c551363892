/*
 * Asset listing daily rewards by day; a lookup past the last configured day wraps back into the
 * final seven days.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Zalvevex.Common
{
	public class DailyRewardsStorage : ScriptableObject
	{
		public List<DailyRewardsElement> rewards;

		protected int _maxDay = -1;

		protected int MaxDay
		{
			get
			{
				// -1 means not yet computed; after the first scan the maximum is cached, and with
				// an empty list it stays -1.
				if(_maxDay == -1)
				{
					foreach(var element in rewards)
					{
						if(element.day > _maxDay)
						{
							_maxDay = element.day;
						}
					}
				}
				return _maxDay;
			}
		}

		public IEnumerable<DailyRewardsElement> getReward(int aDay)
		{
			if(aDay > MaxDay)
			{
				// Rounds the overshoot up to whole weeks: with MaxDay 14, day 16 maps to 9, day 21
				// to 14 and day 22 to 8.
				int weeksOver = (aDay - MaxDay + 6) / 7;
				aDay -= weeksOver * 7;
			}
			return rewards.Where(r => r.day == aDay);
		}
	}
}
