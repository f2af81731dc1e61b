// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid. It
// initializes at once with the builder's products, declines every payment and restores nothing; prices
// come from Catalogue, which the host fills. Its types have public constructors, so that a test can
// hand the listener a paid purchase; nothing here ever pays.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public readonly string id, storeSpecificId;

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;

        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public readonly string transactionID;

        public Product(ProductDefinition definition, ProductMetadata metadata, string transactionID)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.transactionID = transactionID;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        public ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// This stub ignores the module argument; Unity IAP configures the store from it.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            foreach (var pair in storeIDs)
                if (pair.Key == GooglePlay.Name) storeId = pair.Value;
            UnityPurchasing.Catalogue.TryGetValue(id, out var price);
            products.Add(new Product(new ProductDefinition(id, storeId), new ProductMetadata(price ?? ""), null));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Localized prices by product id.</summary>
        public static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products));
            Debug.Log("store: initialized with " + builder.products.Count + " products");
            // OnInitialized is called at once, inside Initialize. In Unity IAP it comes later,
            // after the store has answered.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                Debug.Log("store: payment for " + productId + " declined");
                listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("store: no purchases to restore");
                // The callback reports success without replaying any purchase; Unity IAP calls
                // ProcessPurchase for each restored one.
                callback(true);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    // The namespace Purchaser imports; nothing of it is used.
    internal class Namespace { }
}
