/*
 * Serializable cap on free awards and the period needed to add one.
 */
using System;
using UnityEngine;

namespace Zalvevex
{
	[Serializable]
	public class FreeAwardsConfig
	{
		public int maxNumberOfAwards = 0;
		public int periodRequiredToAddOneAward = 0;
	}
}
