// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products, prices them
// from their ids and answers every purchase and restore unpaid (only tests may set StandardPurchasingModule.TestPaid).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Consumable is missing here; Unity IAP's ProductType also has Consumable.
    /// </summary>
    public enum ProductType
    {
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unlike Unity IAP's controller, this one has no ConfirmPendingPurchase and no
    /// FetchAdditionalProducts.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        /// <summary>
        /// The type is dropped here; Unity IAP keeps it as the definition's type property.
        /// </summary>
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        /// <summary>
        /// Title and description are dropped here; Unity IAP exposes them as localizedTitle and
        /// localizedDescription.
        /// </summary>
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = PriceFromId(definition.id);
            availableToPurchase = metadata != null;
            metadata = metadata ?? new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m);
        }

        // The store's catalogue: an id ending in two number parts carries its price in dollars ("...07.04.99" -> $4.99).
        private static ProductMetadata PriceFromId(string id)
        {
            var parts = id.Split('.');
            if (parts.Length < 3 || parts[parts.Length - 1].Length != 2
                || !int.TryParse(parts[parts.Length - 2], NumberStyles.None, CultureInfo.InvariantCulture, out var whole)
                || !int.TryParse(parts[parts.Length - 1], NumberStyles.None, CultureInfo.InvariantCulture, out var cents))
            {
                return null;
            }
            var price = whole + cents / 100m;
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), id, string.Empty, "USD", price);
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
        }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        // Tests only: purchases succeed with a receipt and restores answer true. The game and the host never set it.
        public static bool TestPaid { get; set; }

        public static StandardPurchasingModule Instance() => _instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (var p in products.Where(p => Products.All(q => q.id != p.id)))
            {
                Products.Add(p);
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Answers the listener in a later frame, as the store connection does.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.Products);
            SdkLater.Frames(1, store.Connect);
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
        }

        public void Connect()
        {
            if (products.all.Any(p => p.availableToPurchase))
            {
                _listener.OnInitialized(this, this);
            }
            else
            {
                _listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            }
        }

        public void InitiatePurchase(Product product)
        {
            SdkLater.Frames(1, () =>
            {
                if (!StandardPurchasingModule.TestPaid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = GooglePlayReceipt(product);
                // The result of ProcessPurchase is ignored here; Unity IAP keeps a Pending
                // purchase open until ConfirmPendingPurchase is called.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            SdkLater.Frames(1, () =>
            {
                if (StandardPurchasingModule.TestPaid)
                {
                    // Only products bought in this run carry a receipt, so only they are replayed;
                    // Apple's restore in Unity IAP replays the store's record of earlier
                    // purchases.
                    foreach (var p in products.all.Where(p => p.hasReceipt))
                    {
                        _listener.ProcessPurchase(new PurchaseEventArgs(p));
                    }
                }
                callback(StandardPurchasingModule.TestPaid);
            });
        }

        // Unity IAP's receipt for Google Play: the purchase json is nested as a string in Payload.
        private static string GooglePlayReceipt(Product product)
        {
            var purchase = new JObject
            {
                ["packageName"] = Application.identifier,
                ["productId"] = product.definition.id,
                ["purchaseToken"] = product.transactionID
            };
            // The payload holds only json, with no signature, unlike Unity IAP's Google Play
            // payload, which also carries the signature and the product details.
            var payload = new JObject { ["json"] = purchase.ToString(Newtonsoft.Json.Formatting.None) };
            return new JObject
            {
                ["Store"] = "GooglePlay",
                ["TransactionID"] = product.transactionID,
                ["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None)
            }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
