/*
 * Sells one consumable product through Unity IAP and credits 50000 coins through WebDB when a
 * purchase completes. Start begins store initialization, and OnInitialized stores the controller
 * and extension provider in static fields. Purchase and restore calls check those fields before
 * doing anything. BuyProductID starts the store's purchase flow, after which the store calls
 * ProcessPurchase on success or OnPurchaseFailed otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so the store handles from the first initialization are shared by every
    /// instance, and InitializePurchasing only does its setup while they are unset.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;

    public const string productId1 = "s_support_police_thieves";

    static System.Action<bool> lk;

    void Start()
    {
        InitializePurchasing();

    }

    private bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {
        if (IsInitialized()) { return; }
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // The product is registered under the same ID for both the Apple App Store and Google
        // Play.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs()
        {
            {productId1, AppleAppStore.Name },
            {productId1 , GooglePlay.Name },
        });

        UnityPurchasing.Initialize(this, builder);
    }

    public void SupportToDevelBTN() { BuyProductID(productId1); }


    /// <summary>
    /// Only starts a purchase when the store is ready and the product exists and is available.
    /// Every failure, including exceptions, is logged rather than thrown.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only offered on iOS and macOS players, through the Apple extension; other
        // platforms just log a message.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");


            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");

        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    /// <summary>
    /// The coins are granted through whichever WebDB is found in the scene. Returning Complete then
    /// tells Unity IAP that the purchase has been processed, so the store can finish the
    /// transaction.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        switch (args.purchasedProduct.definition.id)
        {
            case productId1:
                WebDB webdb2 = FindObjectOfType<WebDB>();
                webdb2.SetGainGoldForWeb(50000);
                break;
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
