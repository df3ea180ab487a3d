using System;
using Data;
using Data.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The coin shop's store, one for the app and kept across scenes: sells the packs of the
/// ShopData/ShopItemData resource through Unity Purchasing and credits their coins.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    private static IAPManager _instance;

    private InAppItem[] _listIAPItem;
    private IStoreController _storeController;

    public static IAPManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Raised with the pack's coins once they are credited and saved.
    /// </summary>
    public event Action<int> OnPurchaseCoinSuccess;

    public event Action OnPurchaseCoinFailed;

    public InAppItem[] ListIAPItem
    {
        get { return _listIAPItem; }
    }

    /// <summary>
    /// True while the out-of-coins dialog waits for a purchase (it listens from OnShown to
    /// OnHidden); it shows the coins received itself.
    /// </summary>
    public bool IsFromOutOfCoins
    {
        get
        {
            if (OnPurchaseCoinSuccess == null)
            {
                return false;
            }
            foreach (var handler in OnPurchaseCoinSuccess.GetInvocationList())
            {
                if (handler.Target is NewScenes.OutOfCoinController)
                {
                    return true;
                }
            }
            return false;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
            _listIAPItem = Resources.Load<ShopItemData>(C.ResPaths.ShopDataPath).ListIAPItem;
            initPurchasing();
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Every pack but the FREE ones (paid by watching an ad) is a consumable store product.
    /// </summary>
    private void initPurchasing()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in _listIAPItem)
        {
            if (item.Type != InAppType.FREE)
            {
                builder.AddProduct(item.BundleId, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Before the store is ready, or for a product it does not sell, the purchase fails at once.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (_storeController == null)
        {
            Debug.LogWarning("[IAP] Store is not ready; cannot buy " + productId);
            purchaseFailed();
            return;
        }
        var product = _storeController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogWarning("[IAP] Product is not for sale: " + productId);
            purchaseFailed();
            return;
        }
        _storeController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var productId = args.purchasedProduct.definition.id;
        var item = Array.Find(_listIAPItem, i => i.BundleId == productId);
        if (item != null)
        {
            G.ProfileService.AddCoin(item.CoinValue);
            G.ProfileService.Save();
            if (OnPurchaseCoinSuccess != null)
            {
                OnPurchaseCoinSuccess(item.CoinValue);
            }
        }
        else
        {
            Debug.LogWarning("[IAP] Bought a product that is not in the shop: " + productId);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogWarning("[IAP] Purchase of " + product.definition.id + " failed: " + failureReason);
        purchaseFailed();
    }

    private void purchaseFailed()
    {
        if (OnPurchaseCoinFailed != null)
        {
            OnPurchaseCoinFailed();
        }
    }
}
