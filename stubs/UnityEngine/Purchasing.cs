// Stand-in for Unity IAP (UnityEngine.Purchasing), the store's billing: it initialises the products
// on the next frame and answers every purchase unpaid. It has no switch to paid.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        public ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// Both module arguments are ignored here, whereas Unity uses the module to choose which
        /// store to talk to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products.Select(d => new Product(d)).ToArray()));
            // The extensions argument is always null here; Unity passes a real extension provider
            // to OnInitialized.
            Engine.Later(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, null);
            });
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            internal readonly ProductCollection products;
            public Store(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                Console.WriteLine($"Store: purchase of {productId} declined");
                Engine.Later(() => _listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
