// Stand-in for Unity IAP (UnityEngine.Purchasing, billing): answers unpaid — no receipts, purchases fail, restore finds nothing.
// Only a product a test has marked owned has a receipt, and buying it completes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        // No store here to price the product.
        public string localizedPriceString { get { return ""; } }
        public decimal localizedPrice { get { return 0m; } }
        public string isoCurrencyCode { get { return ""; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true; in Unity IAP this depends on whether the store returned the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get { return UnityPurchasing.owned.Contains(definition.id) ? "test-receipt" : null; } }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store)
        {
            ids.Add(new KeyValuePair<string, string>(id, store));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly Store store = new Store();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Takes the key of the last IDs entry as the store-specific id, whatever store that
            // entry names; Unity IAP uses the id listed for the store it is running on.
            string storeId = id;
            foreach (KeyValuePair<string, string> entry in storeIDs)
            {
                storeId = entry.Key;
            }
            store.products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type } });
            return this;
        }

        public T Configure<T>() where T : class
        {
            return store as T;
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        internal IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            if (product.hasReceipt)
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
        }

        public T GetExtension<T>() where T : class
        {
            return this as T;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports success at once and replays no purchase, not even for products marked owned;
            // on Apple devices, Unity IAP calls ProcessPurchase for each restored product before
            // this callback.
            callback(true);
        }

        /// <summary>
        /// The key is ignored; Unity IAP keeps it to check Google Play receipts.
        /// </summary>
        public void SetPublicKey(string key)
        {
        }
    }

    public static class UnityPurchasing
    {
        internal static readonly HashSet<string> owned = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            builder.store.listener = listener;
            // OnInitialized runs inside this call; Unity IAP initialises asynchronously and calls
            // back only after the store has returned its products.
            listener.OnInitialized(builder.store, builder.store);
        }

        // Test hooks only: the game and the player never call these.
        public static void MarkOwnedForTest(string productId)
        {
            owned.Add(productId);
        }

        public static void ClearForTest()
        {
            owned.Clear();
        }
    }
}
