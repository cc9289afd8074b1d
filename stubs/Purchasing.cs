// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products
// (no prices, no receipts) and answers unpaid: every purchase fails and a restore finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class IDs
    {
        internal Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, string[] stores)
        {
            foreach (string store in stores)
            {
                idByStore[store] = id;
            }
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId;
            // Only the GooglePlay id is used here; the real builder takes the id of the store in
            // use.
            if (!storeIDs.idByStore.TryGetValue(GooglePlay.Name, out storeSpecificId))
            {
                storeSpecificId = id;
            }
            definitions.Add(new ProductDefinition(id, storeSpecificId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every metadata value is empty or zero in this stub, where the real store gives the
        /// product's localized title, description and price.
        /// </summary>
        public string localizedTitle { get { return string.Empty; } }
        public string localizedDescription { get { return string.Empty; } }
        public decimal localizedPrice { get { return 0m; } }
        public string localizedPriceString { get { return string.Empty; } }
        public string isoCurrencyCode { get { return string.Empty; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always false here; a real product has a receipt once owned.
        /// </summary>
        public bool hasReceipt { get { return false; } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialization always succeeds here and never calls OnInitializeFailed.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                products.Add(new Product(definition));
            }
            StandInStore store = new StandInStore(listener, products.ToArray());
            Host.NextFrame(() => listener.OnInitialized(store, store));
        }
    }

    // The store the listener talks to: it knows the products and takes no payment.
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StandInStore(IStoreListener listener, Product[] all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        /// <summary>
        /// Every purchase fails here; the real store opens a payment flow and calls ProcessPurchase
        /// on success.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            Product product = Array.Find(products.all, p => p.definition.id == productId);
            PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
            Host.NextFrame(() => listener.OnPurchaseFailed(product, reason));
        }

        public T GetExtension<T>()
        {
            if (this is T extension)
            {
                return extension;
            }
            return default(T);
        }

        /// <summary>
        /// Reports success without calling ProcessPurchase for anything, where a real restore
        /// replays owned purchases.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Host.NextFrame(() => callback(true));
        }
    }
}
