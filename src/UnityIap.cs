using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using System.Linq;

public class UnityIap : MonoBehaviour, IStoreListener {
    public static UnityIap Instance;
    public System.Action<string> OnPurchasingComplete;
    public System.Action<List<string>> OnRestoreComplete;
    /// <summary>
    /// Static, so these references outlive this object. Start skips initializing once any instance
    /// has set the controller, and IsInitialized needs both references.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private bool _isRequesting;

    private void Awake() {
        Instance = this;
        // Coin packs add their amount to the balance; remove-ads turns the ads off.
        OnPurchasingComplete += id => {
            // Ids arrive with the bundle identifier already stripped. Ship keys match neither
            // branch here.
            var pack = UnityIapKey.Coins.Find(c => c.Key == id);
            if (pack != null) GameData.TotalCoin += pack.Value;
            if (id == UnityIapKey.NonConsumableItems[0].Key) PlayerPrefs.SetInt("removeAds", 1);
        };
    }

    void Start() {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        foreach (var it in UnityIapKey.Coins) {
            // The store id is the bundle identifier followed by the key, such as ".coin5000". The
            // type registered here decides consumable or not.
            builder.AddProduct(Application.identifier + it.Key, ProductType.Consumable);
        }
        foreach (var it in UnityIapKey.Ship) {
            builder.AddProduct(Application.identifier + it.Key, ProductType.NonConsumable);
        }

        foreach (var it in UnityIapKey.NonConsumableItems) {
            builder.AddProduct(Application.identifier + it.Key, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// All three Buy methods build the same id; none of them sets the product type.
    /// </summary>
    public void BuyConsumable(string id) {
        BuyProductID(Application.identifier + id);
    }

    public void BuyNonConsumable(string id) {
        BuyProductID(Application.identifier + id);
    }

    public void BuySubscription(string id) {
        BuyProductID(Application.identifier + id);
    }

    private void BuyProductID(string productId) {
        // Only one purchase runs at a time. Later calls are ignored until ProcessPurchase,
        // OnPurchaseFailed or a failed check below clears the flag.
        if (_isRequesting) return;
        API.GaLog("IAP Buy id", productId);
        _isRequesting = true;
        print("productId: " + productId);
        // If Purchasing has been initialized ...
        if (IsInitialized()) {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                _isRequesting = false;
            }
        }
        // Otherwise ...
        else {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
            _isRequesting = false;
        }
    }

    public List<string> GetListRestore() {
        // Throws before initialization, because m_StoreController is still null. Replace strips
        // the identifier so the bare keys are returned.
        return m_StoreController.products.all.ToList().Where(s => s.hasReceipt).Select(s => s.definition.id.Replace(Application.identifier, String.Empty)).ToList();
    }

    // Report the products this customer already owns, identified by their receipts.
    public void RestorePurchases() {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // This only reads receipts the store already holds. Without a subscriber nothing happens.
        if (OnRestoreComplete != null) OnRestoreComplete(m_StoreController.products.all.ToList().Where(s => s.hasReceipt).Select(s => s.definition.id.Replace(Application.identifier, String.Empty)).ToList());
    }

    private bool IsInitialized() {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Nothing retries here. m_StoreController stays null, so a later UnityIap's Start initializes
    /// again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// This always answers Complete after the handlers run, so the store does not hold the purchase
    /// for a later launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // The store keeps the first listener across scene loads; the current UnityIap takes the answer.
        if (Instance.OnPurchasingComplete != null) Instance.OnPurchasingComplete(args.purchasedProduct.definition.id.Replace(Application.identifier, String.Empty));
        Instance._isRequesting = false;
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Clears the flag on Instance for the same reason as ProcessPurchase.
        Instance._isRequesting = false;
    }
}
