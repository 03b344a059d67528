/*
 * Stand-in for the in-app purchasing service (UnityEngine.Purchasing). No store exists on these
 * machines: UnityPurchasing.Initialize answers the listener, on the next frame, with
 * OnInitializeFailed(PurchasingUnavailable), as the service does where billing is unavailable, so
 * the game keeps the prices of its data. The builder, ids and product types hold what the game
 * configures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Holds the types the game configures purchasing with and listens through. A builder collects
    /// product definitions and returns store configurations registered by the module singleton.
    /// Initialize answers through an Engine frame hook that removes itself before it calls the
    /// listener.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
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
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] products) { all = products ?? new Product[0]; }

        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    /// <summary>Store-specific product ids: store name to id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        static StandardPurchasingModule instance;
        internal readonly Dictionary<Type, IStoreConfiguration> configurations = new Dictionary<Type, IStoreConfiguration>();

        StandardPurchasingModule()
        {
            configurations[typeof(IGooglePlayConfiguration)] = new GooglePlayConfiguration();
        }

        public static StandardPurchasingModule Instance() => instance ?? (instance = new StandardPurchasingModule());

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            internal string publicKey;
            public void SetPublicKey(string key) { publicKey = key; }
        }
    }

    public class ConfigurationBuilder
    {
        readonly StandardPurchasingModule module;
        readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder(StandardPurchasingModule module) { this.module = module; }

        /// <summary>
        /// Modules after the first are ignored in this stub, while the service's builder uses every
        /// module passed.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule first, params StandardPurchasingModule[] rest) => new ConfigurationBuilder(first);

        public HashSet<ProductDefinition> products => new HashSet<ProductDefinition>(definitions);

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (module.configurations.TryGetValue(typeof(T), out IStoreConfiguration c)) return (T)c;
            throw new ArgumentException("No binding for configuration type " + typeof(T));
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        /// <summary>
        /// Only the first store id that the IDs enumerate is kept as storeSpecificId in this stub,
        /// unlike the service, which picks the id for the store in use.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
                foreach (var kv in storeIDs) { storeId = kv.Value; break; }
            definitions.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>No store is reachable here: the listener hears PurchasingUnavailable on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException(nameof(listener));
            Action answer = null;
            answer = () =>
            {
                Engine.frameHooks.Remove(answer);
                Debug.Log("Purchasing: no store available (" + builder.products.Count + " products configured)");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
            };
            Engine.frameHooks.Add(answer);
        }
    }
}
