// Stand-in for Unity IAP (UnityEngine.Purchasing) and the app store behind it, written from what src/
// calls. It answers unpaid: every purchase fails as declined, and a restore restores nothing. Only a
// test's own call to UnityPurchasing.ApproveNextPurchase lets one purchase through to ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) ids[store] = id;
        }

        internal string For(string store, string fallback) => ids.TryGetValue(store, out var id) ? id : fallback;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.For(GooglePlay.Name, id) },
                availableToPurchase = true,
            });
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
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

    public static class UnityPurchasing
    {
        static bool approveNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Host.Print($"store: initialised with {builder.products.all.Count} products");
            var store = new Store(listener, builder.products);
            // OnInitialized runs before Initialize returns, while Unity IAP calls it later, once
            // the store has answered.
            listener.OnInitialized(store, store);
        }

        /// <summary>Stand-in only, not Unity IAP's API: a test's own call lets the next purchase be
        /// paid. Nothing else calls it.</summary>
        public static void ApproveNextPurchase() => approveNext = true;

        internal static void EndSession() => approveNext = false;

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (approveNext)
                {
                    approveNext = false;
                    Host.Print("store: purchase of " + product.definition.id + " paid");
                    // The PurchaseProcessingResult returned is ignored, while Unity IAP keeps a
                    // purchase pending until it is reported complete.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Host.Print("store: purchase of " + product.definition.id + " declined, unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                Host.Print("store: restore finds no purchases");
                callback(true);
            }
        }
    }
}
