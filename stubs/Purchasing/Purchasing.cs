// Stand-in for Unity IAP's UnityEngine.Purchasing (billing): a local store that never takes money; a purchase is answered unpaid unless a test approves it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { UserCancelled }

    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }

        /// <summary>
        /// Every product is available to buy here; Unity IAP sets this from what the store reports.
        /// </summary>
        internal Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) m_Products.Add(new Product(d));
        }

        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        // Answers at once (the real service answers a few frames later).
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            LocalStore store = new LocalStore(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }
    }

    // Host-facing (not a Unity type): the only way a purchase is paid is a test's own call here.
    public static class StoreStandIn
    {
        static bool s_ApproveNext;

        static StoreStandIn() { Engine.ResetHooks += () => s_ApproveNext = false; }

        // The next InitiatePurchase is paid (once); every other purchase is answered unpaid.
        public static void ApproveNextPurchase() { s_ApproveNext = true; }

        internal static bool TakeApproval()
        {
            bool approved = s_ApproveNext;
            s_ApproveNext = false;
            return approved;
        }
    }

    class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_Listener;
        /// <summary>
        /// Owned products live only in this store object, so after a new Initialize nothing earlier
        /// is restored, unlike Apple's restore, which returns the account's past non-consumables.
        /// </summary>
        readonly List<Product> m_Owned = new List<Product>();

        public ProductCollection products { get; private set; }

        public LocalStore(IStoreListener listener, ProductCollection products) { m_Listener = listener; this.products = products; }

        public void InitiatePurchase(Product product)
        {
            if (!StoreStandIn.TakeApproval())
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }
            if (product.definition.type == ProductType.NonConsumable && !m_Owned.Contains(product)) m_Owned.Add(product);
            // The returned result is ignored here; Unity IAP delivers a Pending purchase again
            // until it is confirmed.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

        // Hands back the non-consumables paid for through this store.
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product p in m_Owned) m_Listener.ProcessPurchase(new PurchaseEventArgs(p));
            callback(true);
        }
    }
}
