using UnityEngine;
using UnityEngine.UI;
using System;

using UnityEngine.Purchasing;

using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// Receives Unity IAP callbacks. The store fields are static, so all instances share one
/// controller, and a completed initialization is never repeated.
/// </summary>
public class IAPMgr : MonoBehaviour, IStoreListener
{
    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    public static string kProductID_JEWEL_1 = "jewel_1";
    /// <summary>
    /// The short id is what ProcessPurchase and BuyProductID compare against. The Google Play id
    /// must match the product set up in the Play Console.
    /// </summary>
    public static string kProductNameGooglePlayConsumable_JEWEL_1 = "obriro.shiptank_clicker.jewel_1";

    public static string kProductID_JEWEL_2 = "jewel_2";
    public static string kProductNameGooglePlayConsumable_JEWEL_2 = "obriro.shiptank_clicker.jewel_2";

    public static string kProductID_JEWEL_3 = "jewel_3";
    public static string kProductNameGooglePlayConsumable_JEWEL_3 = "obriro.shiptank_clicker.jewel_3";

    public static string kProductID_JEWEL_4 = "jewel_4";
    public static string kProductNameGooglePlayConsumable_JEWEL_4 = "obriro.shiptank_clicker.jewel_4";

    public static string kProductID_JEWEL_5 = "jewel_5";
    public static string kProductNameGooglePlayConsumable_JEWEL_5 = "obriro.shiptank_clicker.jewel_5";

    public static string kProductID_JEWEL_6 = "jewel_6";
    public static string kProductNameGooglePlayConsumable_JEWEL_6 = "obriro.shiptank_clicker.jewel_6";

    public static string kProductID_DRILL_DRONE = "drill_drone";
    public static string kProductNameGooglePlayConsumable_DRILL_DRONE = "obriro.shiptank_clicker.drill_drone";

    // Unity Purchasing system.
    private static IStoreController m_StoreController;
    // The store-specific Purchasing subsystems.
    private static IExtensionProvider m_StoreExtensionProvider;
    private static System.Action<bool> rq;
    void Awake()
    {
            // Until OnInitialized runs, purchase and restore requests are dropped without any
            // callback.
            InitializePurchasing();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // IsInitialized reports true only once both of these fields are set.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    //초기화실패시
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    //구입이 보충 되지 않을시
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {

    }

    // 구입성공시
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison, so ids must match exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, kProductID_DRILL_DRONE, StringComparison.Ordinal))
        {
            GameManager.instance.GetComponent<DrillDroneManager>().updateDrillDroneLevel();
            GameManager.instance.uiManager.UI_Jewel_Shop.GetComponent<UI_Shop>().Refresh_DrillDroneShop_Panel();
        }
        else
        {
            List<string> jewelProduct = new List<string>();
            jewelProduct.Add(kProductID_JEWEL_1);
            jewelProduct.Add(kProductID_JEWEL_2);
            jewelProduct.Add(kProductID_JEWEL_3);
            jewelProduct.Add(kProductID_JEWEL_4);
            jewelProduct.Add(kProductID_JEWEL_5);
            jewelProduct.Add(kProductID_JEWEL_6);

            // Every jewel id is checked. An id that matches neither the drone nor a jewel grants
            // nothing, but the shop list is still refreshed and the purchase is still returned as
            // Complete.
            for (int i = 0; i < jewelProduct.Count; i++)
            {
                string temp_productID = jewelProduct[i];
                if (String.Equals(args.purchasedProduct.definition.id, temp_productID, StringComparison.Ordinal))
                {
                    // The buy count is recorded before the jewels are granted. The amount comes
                    // from the shop data under the same id.
                    GameManager.instance.resourceManager._SaveData.Update_Product_Buy_Count(temp_productID);
                    GameManager.instance.resourceManager.updateJewel(GameManager.instance.resourceManager.get_JewelShopData(temp_productID).amount, true);
                }
            }
            
            GameManager.instance.uiManager.UI_Jewel_Shop.GetComponent<UI_Shop>().Update_All_ListItem();
        }



        // Complete tells the store the consumable is fulfilled, so it is not delivered again.
        // Rewards must be granted before this return.
        return PurchaseProcessingResult.Complete;
    }







    //결제 등록, 등록하지 않으면 비용 결제하지 않습니다
    public void InitializePurchasing()
    {

        // Stops products from being registered again when another instance's Awake runs after the
        // static controller is set.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // All seven products are consumables. Each has a store-specific id only for Google Play.
        builder.AddProduct(kProductID_JEWEL_1, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_1, GooglePlay.Name } });
        builder.AddProduct(kProductID_JEWEL_2, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_2, GooglePlay.Name } });
        builder.AddProduct(kProductID_JEWEL_3, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_3, GooglePlay.Name } });
        builder.AddProduct(kProductID_JEWEL_4, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_4, GooglePlay.Name } });
        builder.AddProduct(kProductID_JEWEL_5, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_5, GooglePlay.Name } });
        builder.AddProduct(kProductID_JEWEL_6, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_JEWEL_6, GooglePlay.Name } });
        builder.AddProduct(kProductID_DRILL_DRONE, ProductType.Consumable, new IDs() { { kProductNameGooglePlayConsumable_DRILL_DRONE, GooglePlay.Name } });
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void Buy_DrillDrone()
    {
        BuyProductID(kProductID_DRILL_DRONE);
    }

    /// <summary>
    /// Only 1 to 6 start a purchase. Any other number is ignored without feedback.
    /// </summary>
    public void Buy_Jewel(int jewelNumber)
    {
        switch (jewelNumber)
        {
            case 1:
                BuyProductID(kProductID_JEWEL_1);
                break;
            case 2:
                BuyProductID(kProductID_JEWEL_2);
                break;
            case 3:
                BuyProductID(kProductID_JEWEL_3);
                break;
            case 4:
                BuyProductID(kProductID_JEWEL_4);
                break;
            case 5:
                BuyProductID(kProductID_JEWEL_5);
                break;
            case 6:
                BuyProductID(kProductID_JEWEL_6);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing when the store is not initialized, the id is unknown, or the product is not
    /// available. Neither ProcessPurchase nor OnPurchaseFailed fires in those cases.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
        }
    }

    /// <summary>
    /// Outside iOS and macOS players this returns without doing anything.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up, stop restoring.
        if (!IsInitialized())
        {
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
            });
        }
    }

}
