// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing). Billing is not rebuilt: products come
// from the builder, and every purchase fails as unpaid through OnPurchaseFailed. Only a test's own call
// to StoreStandIn.PayForTests makes the next purchases go through ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelledPurchase, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public class IDs : Dictionary<string, string> { public void Add(string id, params string[] stores) { this[id] = string.Join(",", stores); } }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }
    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true in this stub, unlike Unity, where a product the store did not return is not
        /// available to purchase.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }
    public class ProductCollection
    {
        internal List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
        public Product[] all { get { return list.ToArray(); } }
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        /// <summary>
        /// The store ids are ignored in this stub, unlike Unity, which maps each product to its id
        /// in each named store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.list.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // In this stub, OnInitialized is called at once, inside Initialize, and
            // OnInitializeFailed is never called; Unity answers later, once the store has replied.
            listener.OnInitialized(new StoreStandIn(listener, builder.products), new StoreStandIn(listener, builder.products));
        }
    }

    /// <summary>The store stand-in: answers every purchase unpaid unless a test sets it to pay.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        /// <summary>Only a test's own call sets this; nothing in the game or the start program does.</summary>
        public static bool PayForTests;
        /// <summary>Product ids that were asked for, in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        readonly IStoreListener listener;
        public ProductCollection products { get; private set; }
        internal StoreStandIn(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(Product product)
        {
            Requests.Add(product.definition.id);
            // The result of ProcessPurchase is ignored in this stub, whereas Unity keeps a Pending
            // purchase open until it is confirmed.
            if (PayForTests) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else
            {
                Debug.Log("Store: " + product.definition.id + " not paid (OnPurchaseFailed, PaymentDeclined)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
        /// <summary>
        /// Gives null for every extension type in this stub, unlike Unity, which hands back an
        /// extension object.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }
}
