/*
 * Starts Unity IAP at Start with the map unlock product and every weapon that has a product id,
 * then waits for the store's callbacks. BuyProduct works only after OnInitialized has stored the
 * controller; before that, or after a failed initialize, it reports a failure at once.
 * ProcessPurchase returns to the store before validation answers, so the game learns the outcome
 * only from the events.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// Lives on LoadingOnce. Buys through the store, validates the receipt through PlayFabManager, then
// raises On_GooglePlay_PurchaseSuccess or On_GooglePlay_PurchaseFailed with the product id.
public class PurchaseManage : MonoBehaviour, IStoreListener
{
    public static PurchaseManage instance;

    /// <summary>
    /// Null until OnInitialized.
    /// </summary>
    private IStoreController _storeController;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The map unlock and grenades can be bought again and again; guns once.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(GameConst.GetInstance().mapProdutId, ProductType.Consumable);
        foreach (WeaponItem item in WeaponManager.Instance.weapons)
        {
            if (!string.IsNullOrEmpty(item.productId))
            {
                builder.AddProduct(item.productId, item.isGrenade ? ProductType.Consumable : ProductType.NonConsumable);
            }
        }
        // Initialization runs asynchronously; the store answers later with OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(string productId)
    {
        if (_storeController == null)
        {
            Debug.LogError("Store not initialized, cannot buy " + productId);
            PurchaseFailed(productId);
            return;
        }
        _storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Store initialize failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Read now because the validation callback runs after this method has returned.
        string productId = e.purchasedProduct.definition.id;
        PlayFabManager.instance.ValidateGooglePlayPurchase(e, isValid =>
        {
            if (isValid)
            {
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>(EventStringEnum.OnGooglePlayPurchaseSuccess, productId);
            }
            else
            {
                PurchaseFailed(productId);
            }
        });
        // Complete ends the purchase with the store at once, whatever validation later says.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
        // Also reached when the user cancels a purchase, which raises the same failure event.
        PurchaseFailed(product.definition.id);
    }

    void PurchaseFailed(string productId)
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>(EventStringEnum.OnGooglePlayPurchaseFailed, productId);
    }
}
