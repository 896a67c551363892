/*
 * Serializable experience tuning values plus an expCurve list; MaxLevel is the curve's last index,
 * so a curve with five entries gives 4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
	[Serializable]
	public class ExperienceConfig
	{
		public float expPerEndlessTrick = 0;
		public float expBonusPerPerfectTrick = 0;
		public int expLenghtBonusEveryTricks = 0;
		public float expLenghtBonusAmount = 0;	
		public List<int> expCurve;

		public int MaxLevel { get { return expCurve.Count - 1; } }
	}
}
