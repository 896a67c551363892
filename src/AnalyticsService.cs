/*
 * Base class for analytics services that records a purchase by creating a new entity in the
 * analytics context and adding a purchase event component built from every argument.
 */
using Entitas;

namespace Zalvevex 
{
	// Serves as base class for other analytics services
	public class AnalyticsService 
	{ 
		private Contexts _contexts;

		/// <summary>
		/// Protected, so only subclasses can build one; receipt defaults to null.
		/// </summary>
		protected AnalyticsService(Contexts contexts)
		{
			_contexts = contexts;
		}

		public void CreatePurchase(string contentType, string contentId, string bundleId, string purchasingCurrency, int quantityBought, float cost, PurchaseStatus status, string receipt = null)
		{
			_contexts.analytics.CreateEntity().AddPurchaseEvent(contentType, contentId, bundleId, purchasingCurrency, quantityBought, cost, status, receipt);
		}
	}
}
