using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Networking;

/// <summary>
/// The store handles are static, so every instance and later scene load shares one initialization.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    // IAP
    static IStoreController storeController;
    static IExtensionProvider extensionProvider;

    /// <summary>
    /// These ids are registered with both stores and matched in ProcessPurchase. The number in each
    /// id is the credit amount granted.
    /// </summary>
    public const string productId1 = "100Credits";
    public const string productId2 = "250Credits";
    public const string productId3 = "500Credits";
    public const string productId4 = "1250Credits";
    public const string productId5 = "3000Credits";

    /// <summary>
    /// Does necessary things with regards to the button click.
    /// </summary>
    public void OnClick100()
    {
        BuyProductID(productId1);
    }

    public void OnClick250()
    {
        BuyProductID(productId2);
    }

    public void OnClick500()
    {
        BuyProductID(productId3);
    }

    public void OnClick1250()
    {
        BuyProductID(productId4);
    }

    public void OnClick3000()
    {
        BuyProductID(productId5);
    }

    // Start is called before the first frame update
    void Start()
    {
        InitializePurchasing();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns true if the store controller and the extension provider have been set.
    /// </summary>
    /// <returns></returns>
    private bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    /// <summary>
    /// Sets the abstract platform for calling the AddProduct() function and calls Initialize()
    /// </summary>
    public void InitializePurchasing()
    {
        // Skipping a second Initialize keeps a scene reload from re-registering the catalog.
        if (IsInitialized())
        {
            return;
        }

        // Abstract platform for IAP.
        var module = StandardPurchasingModule.Instance();

        // Use the Unity IAP abstraction API to make it easier for us to access data as it type.
        var builder = ConfigurationBuilder.Instance(module);

        // The same id is used on both the Apple and Google stores, so both consoles must define it
        // identically.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs() {
            { productId1, AppleAppStore.Name },
            { productId1, GooglePlay.Name }
        });

        builder.AddProduct(productId2, ProductType.Consumable, new IDs() {
            { productId2, AppleAppStore.Name },
            { productId2, GooglePlay.Name }
        });
        builder.AddProduct(productId3, ProductType.Consumable, new IDs() {
            { productId3, AppleAppStore.Name },
            { productId3, GooglePlay.Name }
        });
        builder.AddProduct(productId4, ProductType.Consumable, new IDs() {
            { productId4, AppleAppStore.Name },
            { productId4, GooglePlay.Name }
        });
        builder.AddProduct(productId5, ProductType.Consumable, new IDs() {
            { productId5, AppleAppStore.Name },
            { productId5, GooglePlay.Name }
        });

        // This completes asynchronously through OnInitialized or OnInitializeFailed. Until then,
        // BuyProductID and RestorePurchase only log "Not initialized".
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Initiates the buying process.
    /// </summary>
    /// <param name="productId"></param>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // Fetches the product with the given id.
                Product product = storeController.products.WithID(productId);
                // A null product means the id is absent from the catalog. Unavailable means the
                // store rejected or has not loaded it.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));                                       
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not
                    // here.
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

    /// <summary>
    /// Restore purchases previously made by this customer. Some platforms automatically restore purchases.
    /// </summary>
    public void RestorePurchase()
    {
        // If Purchasing has not yet been set up ...
        if(!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ...
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetches the Apple extension.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports that restore finished. Any restored purchases are
            // delivered through ProcessPurchase.
            apple.RestoreTransactions(
                (bool result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }
            );
        } else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Define the controllers for the IAP extension.
    /// </summary>
    /// <param name="sc"></param>
    /// <param name="ep"></param>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        // Setting both handles is what makes IsInitialized true.
        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    /// <summary>
    /// Credits the purchased product to the player.
    /// Whenever a purchase is made, a server log is also created.
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      
        // An id that matches no case adds no credit and sends the log with an empty credit string.
        string res = string.Empty;
        
        switch(args.purchasedProduct.definition.id){
            case productId1:
                
                // Credit is read, summed and written back, for example 40 plus 100 gives 140.
                Global.Player.SetCredit(Global.Player.GetCredit() + 100);

                res = "100";
                break;
            case productId2:
                
                Global.Player.SetCredit(Global.Player.GetCredit() + 250);

                res = "250";
                break;
            case productId3:

                Global.Player.SetCredit(Global.Player.GetCredit() + 500);

                res = "500";
                break;
            case productId4:
                
                Global.Player.SetCredit(Global.Player.GetCredit() + 1250);

                res = "1250";
                break;
            case productId5:
                
                Global.Player.SetCredit(Global.Player.GetCredit() + 3000);

                res = "3000";
                break;
        }
        
        string json = JsonUtility.ToJson(new LogData(){uid = Global.Player.GetUID(),
                                                        credit = res,
                                                        action = "buy"});
        UnityWebRequest request = new UnityWebRequest("https://www.api-server.example/api/log/", "POST");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        // The server expects the token with a "JWT " scheme prefix.
        request.SetRequestHeader("Authorization", "JWT " + Global.Player.GetToken());

        // Sent without waiting. The purchase result below does not depend on this request's
        // outcome.
        request.SendWebRequest();

        // Complete tells the store the consumable is finished, so credit must already be applied
        // above.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
