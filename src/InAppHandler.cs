/*
 * Wraps Unity IAP for a fixed list of packs. onStartIAP registers every product and starts
 * initialization, and this scene object, reached through the static instance set in Awake,
 * receives the store callbacks. All state lives in static fields, so the whole app shares the
 * store controller, the extension provider, the product list and the callbacks stored by the
 * start, purchase and restore calls. onStartIAP must run after Awake has set the instance. A reset
 * flag in PlayerPrefs registers the products as consumable and, once initialization completes,
 * wipes the saved prefs and quits.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;
using System.Collections.Generic;

public class InAppHandler : MonoBehaviour, IStoreListener
{
	// product IDs
	public static string _prodBaseAndroid = "br.com.norvaro.findstuff.";
	public static string _prodBaseIOS = "br.com.norvaro.findstuff.";

	/// <summary>
	/// Short product names; each one is prefixed with the store base to form its store-specific id.
	/// </summary>
	public static string[] prodIds = {"objects", "food", "animals", "fun", "countries", "science", "2packs", "3packs", "4packs", "5packs"};

    public static Delegates.Simple callbackInit;
    public static Delegates.Simple callbackInitFail;
    public static Delegates.Simple callbackProductInfo;
    private static Delegates.OneParam callbackRestore;
    private static Delegates.OneParam callbackPurchase;

    // Unity IAP objects 
    private static IStoreController _storeController = null;
    private static IExtensionProvider m_StoreExtensionProvider;
    
    private static InAppHandler instance;
		
	/// <summary>
	/// Logs an error but still returns null when no object has run Awake.
	/// </summary>
	public static InAppHandler Instance
	{
        get
        {
            if (instance == null)
                Debug.LogError("InAPPHandler Object Does Not Exist in the scene");
		
		    return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		// Keeps the listener object alive across scene loads, so store callbacks still have a
		// target.
		DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// Sets the reset flag and quits; onStartIAP and OnInitialized act on the flag at the next
    /// launch.
    /// </summary>
    public static void SetResetIAP()
    {
        PlayerPrefs.SetInt("IAP-Reset", 1);
        PlayerPrefs.Save();
        Debug.LogWarning("App will be closed, reopen to reset transactions");
        Application.Quit();
    }

    // Start (entrypoint)
    public static void onStartIAP(Delegates.Simple p_callbackSucess, Delegates.Simple p_callbackFail)
    {

        // Once the store has initialized, later calls do nothing and keep the earlier callbacks.
        if (IsInitialized())
            return;

        callbackInit = p_callbackSucess;
        callbackInitFail = p_callbackFail;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        bool dummyReset = PlayerPrefs.GetInt("IAP-Reset", 0) == 0 ? false : true;

        for (int i = 0; i < prodIds.Length; i++)
        {
            string dummyProdBase = string.Empty;
            IDs prodIDs = new IDs();
            prodIDs.Add(_prodBaseAndroid + prodIds[i], new string[] { GooglePlay.Name });
            prodIDs.Add(_prodBaseIOS + prodIds[i], new string[] { AppleAppStore.Name });

            // With the reset flag set, every product is registered as consumable instead of
            // non-consumable.
            ProductType typeProd = dummyReset ? ProductType.Consumable : ProductType.NonConsumable;
            builder.AddProduct(dummyProdBase + prodIds[i], typeProd, prodIDs);
        }

        UnityPurchasing.Initialize(Instance, builder);
    }

    private static bool IsInitialized()
    {
        return _storeController != null && m_StoreExtensionProvider != null;
    }
    
    // product buy
    public static void onPurchase(string productId, Delegates.OneParam p_callback)
    {
        callbackPurchase = p_callback;
        _storeController.InitiatePurchase(productId);
    }
    
    // restore purchase
    public static void OnRestoreTransactions(Delegates.OneParam p_callback)
    {
        // Restore purchases only available on IOS and OSX
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        Debug.Log("OnRestoreTransactions");
        // Restored products arrive through ProcessPurchase, so the restore callback is stored in
        // the purchase slot.
        callbackPurchase = p_callback;

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
        {
            // fetch the Apple store-specific subsystem
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and the subclasses managing individual products.
            Debug.Log("RestorePurchases started ...");
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
        
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed \n" + error.ToString());
        if (callbackInitFail != null)
        {
            callbackInitFail();
        }
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized");
        // Overall Purchasing system, configured with products for this application.
        _storeController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Caches every configured product so other code can read the list.
        _listPackInfos = new List<Product>();
        foreach (Product p in controller.products.all)
        {
            _listPackInfos.Add(p);
        }

        if (PlayerPrefs.GetInt("IAP-Reset", 0) == 1)
        {
            // Erases all saved prefs, including the reset flag itself, so the next launch
            // registers the products as non-consumable again.
            PlayerPrefs.DeleteAll();
            Debug.LogWarning("App will be closed, reopen to see transactions restored");
            Application.Quit();
        }

        if (callbackInit != null)
        {
            callbackInit();
        }
    }
    
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, UnityEngine.Purchasing.PurchaseFailureReason p)
    {
        Debug.Log(p.ToString());
    }
    
    /// <summary>
    /// Passes the product's definition id to the most recently stored purchase or restore callback.
    /// It then reports Complete, so the store treats the transaction as finished and does not
    /// deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchased! - " + e.purchasedProduct.definition.id);
        if (callbackPurchase != null)
        {
            callbackPurchase(e.purchasedProduct.definition.id);
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Filled in OnInitialized; null until then.
    /// </summary>
    public static List<Product> _listPackInfos;
}
