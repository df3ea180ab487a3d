// Stand-in for Unity IAP (UnityEngine.Purchasing): only the members this project's store calls.
// A plain working store with no money behind it: it sells the products it was set up with, and a
// purchase fails (PaymentDeclined) unless StandInStore.Pays is set. Callbacks come at once, on the
// caller's thread.
namespace UnityEngine.Purchasing
{
    /// <summary>Stand-in only (not in Unity IAP): whether a purchase is paid. Off by default, so the
    /// store answers "unpaid"; a test's own call may set it, and should set it back.</summary>
    public static class StandInStore
    {
        public static bool Pays;
    }

    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase
        {
            get { return true; }
        }
    }

    public class ProductCollection
    {
        readonly System.Collections.Generic.List<Product> _all = new System.Collections.Generic.List<Product>();

        internal void Add(Product product)
        {
            _all.Add(product);
        }

        /// <summary>Null for an id the store does not sell.</summary>
        public Product WithID(string id)
        {
            return _all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>The products the store is to sell.</summary>
    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store starts at once: listener.OnInitialized before this returns.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStoreController(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    class StandInStoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener _listener;

        internal StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        /// <summary>Paid (ProcessPurchase) only while StandInStore.Pays is set; otherwise OnPurchaseFailed with PaymentDeclined.</summary>
        public void InitiatePurchase(Product product)
        {
            if (products.WithID(product.definition.id) == null)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (StandInStore.Pays)
            {
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
