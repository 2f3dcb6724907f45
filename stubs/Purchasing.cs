// Stand-in for Unity IAP (UnityEngine.Purchasing, in-app billing): written from the game's calls.
// A billing stand-in that always answers unpaid: every purchase fails and no product has a receipt.
// Only a test's own call to StandardPurchasingModule.TestCompletePurchase makes one succeed.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        internal static StoreController current;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        // For tests only: completes a purchase of productId as a paid store would (receipt + ProcessPurchase).
        public static bool TestCompletePurchase(string productId)
        {
            var p = current?.products.WithID(productId);
            if (p == null) return false;
            p.receipt = "test-receipt";
            current.listener.ProcessPurchase(new PurchaseEventArgs(p));
            return true;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped here, whereas Unity IAP keeps it on the product's
            // definition.
            if (products.WithID(id) == null) products.list.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        internal IStoreListener listener;
        public ProductCollection products { get; internal set; }
        public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var c = StandardPurchasingModule.current = new StoreController { listener = listener, products = builder.products };
            // OnInitialized runs at once inside Initialize, and OnInitializeFailed never runs;
            // Unity IAP answers later, once the store replies.
            listener.OnInitialized(c, c);
        }
    }
}
