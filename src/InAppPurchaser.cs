/*
 * Sells three consumable store products through Unity IAP and turns each completed purchase into a
 * reward. Start begins store initialization and restores the sponsor flag from PlayerPrefs. The
 * store answers later through OnInitialized or OnInitializeFailed. The store controller and
 * extension provider are kept in static fields, and purchase and restore requests check them
 * first, so requests made before OnInitialized only log a message. ProcessPurchase grants the
 * reward: two products set the sponsor flag, one adds lives through GameManager, and each of these
 * paths requests a cloud save.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    #region Singleton
    public static InAppPurchaser instance;
    public static InAppPurchaser Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    /// <summary>
    /// 1 means sponsor; check_sponsor reloads it from PlayerPrefs, so the flag survives restarts.
    /// </summary>
    public int isSponsor;

    private static IStoreController storeController = null;
    private static IExtensionProvider extensionProvider;

    /// <summary>
    /// InitializePurchasing uses the same identifier for both the Apple and the Google store.
    /// </summary>
    public const string productId1 = "com.draneza.rollyourball_noads";
    public const string productId2 = "com.draneza.rollyourball_100balls";
    public const string productId3 = "com.draneza.rollyourball_donation";

    public void purchase_noads()
    {
        // Routed through Instance, so it acts on whichever copy survived Awake.
        Instance.BuyProductID(productId1);
    }

    public void purchase_100balls()
    {
        Instance.BuyProductID(productId2);
    }

    public void purchase_donation()
    {
        Instance.BuyProductID(productId3);
    }

    public void check_sponsor()
    {
        // A missing key or any stored value other than 1 counts as not a sponsor.
        if (PlayerPrefs.HasKey("isSponsor") && PlayerPrefs.GetInt("isSponsor") == 1)
        {
            isSponsor = 1;
        }
        else
        {
            isSponsor = 0;
        }

        UIManager.Instance.sponsor_UI_setting();
    }

    private void Start()
    {
        InitializePurchasing();

        check_sponsor();
    }

    private bool IsInitialized()
    {
        // Both values arrive together in OnInitialized, so a null in either means initialization
        // has not finished or has failed.
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {
        // Because the store state is static, a copy that already initialized it is not configured
        // again.
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        // Registered as consumable, so the store lets each product be bought again.
        builder.AddProduct(productId1, ProductType.Consumable,
            new IDs() {
                          { productId1, AppleAppStore.Name },
                          { productId1, GooglePlay.Name },});

        builder.AddProduct(productId2, ProductType.Consumable,
            new IDs() {
                          { productId2, AppleAppStore.Name },
                          { productId2, GooglePlay.Name },});

        builder.AddProduct(productId3, ProductType.Consumable,
            new IDs() {
                          { productId3, AppleAppStore.Name },
                          { productId3, GooglePlay.Name },});

        // Returns at once; the result comes later through OnInitialized or OnInitializeFailed on
        // this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);

                // WithID gives null for an identifier that is not configured, and
                // availableToPurchase is false for products the store did not offer.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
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

        // Only Apple platforms take an explicit restore here; on any other platform nothing is
        // restored.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensionProvider.GetExtension<IAppleExtensions>();

            // Restored purchases are delivered through ProcessPurchase; this callback only reports
            // whether the restore ran.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
        // Runs right after the restore starts and before its callback, so it reflects only what
        // PlayerPrefs already held.
        check_sponsor();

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

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        switch (args.purchasedProduct.definition.id)
        {
            case productId1:
                Debug.Log("NOADS");
                // The flag is stored in PlayerPrefs before check_sponsor reads it back and updates
                // the sponsor UI.
                isSponsor = 1;

                PlayerPrefs.SetInt("isSponsor", 1);
                PlayerPrefs.Save();                

                SCR_CloudManager.Instance.GPGS_Save();

                check_sponsor();

                break;
            case productId2:
                // 99 is added here and f_life_plus adds 1 more and saves, so the pack gives 100
                // lives; for example, 3 lives become 103.
                GameManager.Instance.life += 99;
                GameManager.Instance.f_life_plus();
                SCR_CloudManager.Instance.GPGS_Save();
                break;
            // Treated the same as productId1: it also sets the sponsor flag.
            case productId3:
                Debug.Log("NOADS");
                isSponsor = 1;

                PlayerPrefs.SetInt("isSponsor", 1);
                PlayerPrefs.Save();

                SCR_CloudManager.Instance.GPGS_Save();

                check_sponsor();

                break;
        }

        // Complete tells the store the purchase is handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
