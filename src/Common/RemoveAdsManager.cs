/*
 * Records a one-time remove-ads purchase: from Start it listens for in-app purchases, and when a
 * fixed product id arrives it saves a persistent flag and raises RemoveAdsMicropaymentPurchased.
 */
using UnityEngine;

namespace Zalvevex.Common {
	public class RemoveAdsManager : Manager<RemoveAdsManager> {

		private const string REMOVE_ADS_MICROPAYMENT_MANAGER = "elmevex.micropayments.removeads";

		public event System.Action RemoveAdsMicropaymentPurchased = delegate { };

		public bool MicropaymentPurchased
		{
			get
			{
				return PersistentStorage.GetBool(REMOVE_ADS_MICROPAYMENT_MANAGER, false);
			}
			private set
			{
				PersistentStorage.SetBool(REMOVE_ADS_MICROPAYMENT_MANAGER, value);
			}
		}

		void Start()
		{
			InAppManager.Instance.OnPurchase += HandlePurchase;
		}

		private void HandlePurchase(string inAppId) {
			if (inAppId.Equals("com.zalvevexinteractive.kickerinhoworld.disableads")) {
				// The flag is saved before the event fires, so handlers that read
				// MicropaymentPurchased already see true.
				MicropaymentPurchased = true;
				RemoveAdsMicropaymentPurchased();
			}
		}
	}
}
