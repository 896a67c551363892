/*
 * Credits gems for completed in-app purchases. Start subscribes HandlePurchase to the purchase
 * event, and HandlePurchase looks up the gem value for the purchased id in the serialized config
 * list. For a positive value, it adds the gems and logs two analytics events.
 */
using System;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {
	public class GemInAppHandler : Manager<GemInAppHandler> {
		
		[Serializable]
		public struct Entry {
			[InAppId]
			public string inAppId;
			public int gemValue;
		}
		

		public List<Entry> config;


		void Start()
		{
			Manager<InAppManager>.Instance.OnPurchase += HandlePurchase;
		}
		
		void HandlePurchase(string inAppId)
		{
			int gems = GetGemValue(inAppId);

			if (gems > 0) {
				CurrencyManager.AddGems (gems);

				Manager<AnalyticsManager>.Instance.LogEvent(
					SpecificEvents.IN_APP_CURRENCY_GAIN,
					inAppId,
					gems);
				
				Manager<AnalyticsManager>.Instance.LogEvent(
					SpecificEvents.IN_APP_GEMS_GAIN,
					gems.ToString(),
					gems);
			}
		}

		public int GetGemValue(string inAppId)
		{
			// Returns the gemValue of the first matching entry. Unknown ids return 0, which
			// HandlePurchase treats as a purchase that grants no gems.
			int index = config.FindIndex ((Entry c) => c.inAppId == inAppId);
			if (index >= 0) {
				return config[index].gemValue;
			} else {
				return 0;
			}
		}

	}
}
