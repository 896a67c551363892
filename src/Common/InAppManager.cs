using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Zalvevex.Common
{
    /// <summary>
    /// Buys the products of the InAppConfig through the store. OnPurchase is raised with the product
    /// id only for a purchase the store reports paid; a declined or failed one changes nothing.
    /// </summary>
    public class InAppManager : Manager<InAppManager>, IStoreListener
    {
        /// <summary>
        /// Storage key of the paying-user flag; changing it makes earlier buyers read as not paying.
        /// </summary>
        private const string PAYING_USER_KEY = "elmevex.micropayments.payingUser";

        public event Action<string> OnPurchase = delegate { };

        [SerializeField]
        protected InAppConfig _config;

        private IStoreController _controller;

        /// <summary>
        /// True once any purchase was paid.
        /// </summary>
        public bool IsPayingUser
        {
            get { return PersistentStorage.GetBool(PAYING_USER_KEY, false); }
            private set { PersistentStorage.SetBool(PAYING_USER_KEY, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var definition in _config.inAppConfig)
            {
                builder.AddProduct(definition.productId, definition.isConsumable ? ProductType.Consumable : ProductType.NonConsumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Asks the store to buy the product; the answer comes later, through the store callbacks.
        /// </summary>
        public void Buy(string productId)
        {
            if (_controller == null)
            {
                ElmevexLogger.LogWarning("InApp", "The store is not ready, " + productId + " not bought");
                return;
            }
            _controller.InitiatePurchase(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            ElmevexLogger.LogWarning("InApp", "The store is not available: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            IsPayingUser = true;
            OnPurchase(e.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            ElmevexLogger.Log("InApp", product.definition.id + " not bought: " + reason);
        }
    }
}
