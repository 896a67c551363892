// Stand-in for Unity IAP (UnityEngine.Purchasing): every purchase is answered unpaid; no store is
// reached and nothing is charged. Initialize reports the configured products ready on the next frame;
// InitiatePurchase answers on the next frame with OnPurchaseFailed: PaymentDeclined (ProductUnavailable
// for an id that was not configured). Only a test's own call to UnityPurchasing.PayNextPurchaseForTests
// makes the next purchase of that product paid, so that ProcessPurchase runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored in this stub. In Unity IAP they supply the stores
            // the builder is set up for.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        static readonly List<string> _paidForTests = new List<string>();

        static UnityPurchasing()
        {
            EngineLoop.Resetting += () => { _paidForTests.Clear(); };
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.products);
            if (builder.products.Count == 0)
                EngineLoop.NextFrame(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
            else
                EngineLoop.NextFrame(() => listener.OnInitialized(controller, controller));
        }

        /// <summary>
        /// For tests only: the next purchase of this product is answered paid. Nothing in the game
        /// or the host calls it.
        /// </summary>
        public static void PayNextPurchaseForTests(string productId)
        {
            _paidForTests.Add(productId);
        }

        class StoreController : IStoreController, IExtensionProvider
        {
            readonly IStoreListener _listener;
            readonly List<ProductDefinition> _products;

            public StoreController(IStoreListener listener, List<ProductDefinition> products)
            {
                _listener = listener;
                _products = new List<ProductDefinition>(products);
            }

            public void InitiatePurchase(string productId)
            {
                var definition = _products.Find(d => d.id == productId);
                var product = new Product(definition ?? new ProductDefinition(productId, ProductType.Consumable));
                // The PurchaseProcessingResult that ProcessPurchase returns is dropped in this
                // stub, so Pending changes nothing. In Unity IAP a Pending purchase stays open and
                // is delivered again until it is confirmed.
                if (definition == null)
                    EngineLoop.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                else if (_paidForTests.Remove(productId))
                    EngineLoop.NextFrame(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
                else
                    EngineLoop.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
