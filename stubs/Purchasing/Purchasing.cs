// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid unless a test sets StandardPurchasingModule.TestPays; paid purchases carry a Google Play style receipt signed for the PlayFab stand-in.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IExtensionProvider { }
    public interface IStoreController { void InitiatePurchase(string productId); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class StandardPurchasingModule
    {
        public static bool TestPays { get; set; }
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly HashSet<string> products = new HashSet<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The product type is ignored, so consumables and non-consumables are handled alike, while
        /// Unity IAP keeps the type on each product definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(id); return this; }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public HashSet<string> products;

            public void InitiatePurchase(string productId)
            {
                EngineLoop.Post(() =>
                {
                    var p = new Product(new ProductDefinition(productId));
                    if (!products.Contains(productId)) { listener.OnPurchaseFailed(p, PurchaseFailureReason.ProductUnavailable); return; }
                    if (!StandardPurchasingModule.TestPays)
                    {
                        EngineLoop.Log("[Store] purchase of " + productId + " not paid");
                        listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    var order = "GPA." + Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
                    var json = JsonSerializer.Serialize(new { orderId = order, packageName = Application.identifier, productId, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)) });
                    var payload = JsonSerializer.Serialize(new { json, signature = StoreReceipt.Sign(json) });
                    p.receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = order, Payload = payload });
                    EngineLoop.Log("[Store] purchase of " + productId + " paid, order " + order);
                    // The value ProcessPurchase returns is discarded, while Unity IAP keeps a
                    // purchase open until it is confirmed when the listener returns Pending.
                    listener.ProcessPurchase(new PurchaseEventArgs(p));
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = new HashSet<string>(builder.products) };
            EngineLoop.Post(() =>
            {
                if (store.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    internal static class StoreReceipt
    {
        static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);
        /// <summary>
        /// The signature is a Base64 HMAC-SHA256 under a key drawn once per process, so it matches
        /// only that key in the same run; Google Play signs receipts with RSA.
        /// </summary>
        internal static string Sign(string json) { return Convert.ToBase64String(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(json))); }
    }
}
