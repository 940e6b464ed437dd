// Stand-in for Unity IAP and its store: initialising reports the store ready with the products the
// builder added; a purchase is refused as unpaid unless a test's own call set StandInStore.Pays,
// and then the store writes a receipt that CrossPlatformValidator reads. GooglePlayTangle and
// AppleTangle stand for the hidden key data and hold no key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, UserCancelled, Unknown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids[store] = id;
        }
        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product reports this fixed price and currency, unlike Unity IAP, which fills
        /// metadata from the store.
        /// </summary>
        public decimal localizedPrice = 1.99m;
        public string isoCurrencyCode = "USD";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public string receipt;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The storeIDs argument is ignored here; Unity uses it to map the product to each store's
        /// own identifier.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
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
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product i, PurchaseFailureReason error);
    }

    public static class StandInStore
    {
        /// <summary> Unpaid unless a test sets it. </summary>
        public static bool Pays;
        internal static int transactions;
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        internal IStoreListener listener;
        internal List<Product> products;

        public void InitiatePurchase(string productId)
        {
            Product product = products.First(p => p.definition.id == productId);
            if (!StandInStore.Pays)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = JsonSerializer.Serialize(new Security.Receipt { productID = productId, transactionID = "GPA." + ++StandInStore.transactions, appId = Application.identifier });
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called at once, before Initialize returns, and initialisation never
        /// fails here, unlike Unity IAP, which reports back asynchronously and may call
        /// OnInitializeFailed.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController { listener = listener, products = builder.products };
            listener.OnInitialized(controller, controller);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    class Receipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public string appId { get; set; }
    }

    public class CrossPlatformValidator
    {
        readonly string appId;

        /// <summary>
        /// Both keys are ignored, so no signature is checked; only the app id in the receipt is
        /// compared.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            appId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Receipt receipt;
            try { receipt = JsonSerializer.Deserialize<Receipt>(unityIAPReceipt); }
            catch (Exception e) when (e is JsonException || e is ArgumentException) { throw new IAPSecurityException(e.Message); }
            if (receipt == null || receipt.productID == null || receipt.appId != appId)
                throw new IAPSecurityException("receipt not for this app");
            return new IPurchaseReceipt[] { receipt };
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
