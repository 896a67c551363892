/*
 * Serializable list of HCInApp products; GetHCAmount returns the amount of the first entry whose
 * productId matches, or 0 when none does.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class InAppConfig
	{
		public List<HCInApp> hcInApps;

		public int GetHCAmount(string productId)
		{
			int index = hcInApps.FindIndex(c => c.productId == productId);
			if (index >= 0)
			{
				return hcInApps[index].amount;
			}
			return 0;
		}
	}
}
