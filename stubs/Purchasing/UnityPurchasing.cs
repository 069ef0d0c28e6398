// Stands in for Unity IAP (namespace UnityEngine.Purchasing). The store answers unpaid: Initialize reports
// OnInitializeFailed(PurchasingUnavailable) at once and no purchase ever completes by itself.
// UnityPurchasing.TestCompletePurchase is a stand-in hook that ONLY TESTS call; the game never does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public interface IStoreController { }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store-specific ids of a product: product id → store names.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static ConfigurationBuilder builder;

        /// <summary>No store is reachable: the listener is told PurchasingUnavailable at once.</summary>
        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder configuration)
        {
            listener = storeListener;
            builder = configuration;
            listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
        }

        /// <summary>TESTS ONLY: completes a purchase of the product through the last initialized listener's
        /// ProcessPurchase. The game itself never calls this, so no purchase happens in play.</summary>
        public static PurchaseProcessingResult TestCompletePurchase(string productId)
        {
            if (listener == null) throw new System.InvalidOperationException("UnityPurchasing.Initialize was never called");
            ProductDefinition definition = builder.products.Find(p => p.id == productId)
                ?? throw new System.ArgumentException("Unknown product " + productId);
            return listener.ProcessPurchase(new PurchaseEventArgs(new Product(definition)));
        }
    }
}
