/*
 * Connects Unity Purchasing to the rest of the app. Start runs the product catalogue's init, logs
 * in through the Xiaomi store service for that store, then Initialize registers each product
 * bundle with a ConfigurationBuilder and passes this object to UnityPurchasing as its store
 * listener. When the store answers, OnInitialized keeps the controller and extensions in static
 * fields, loads the validation flag, merges owned products into InAppProducts and broadcasts
 * readiness over Messenger. Purchase and restore requests come in through Messenger listeners
 * registered in DoAwake or through direct calls. Results return through ProcessPurchase and
 * OnPurchaseFailed, which clear the single pending-purchase flag and broadcast
 * mg_iapActionComplete. The class also opens and closes a prefab-based purchase UI and stores a
 * country code sent from native Android code.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using MTK.Services.IAP;

using HutongGames.PlayMaker;

/// <summary>
/// A singleton behaviour that also acts as the store listener; the store references are static, so
/// IsInitialized depends on them and not on which instance is alive.
/// </summary>
public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>, IStoreListener
{
    private bool __requestUpdatePurchase = true;

    /// <summary>
    /// The product bought by IAPAction.Purchase; it is set only when a UI view is created
    /// successfully.
    /// </summary>
    private string __activeProductName = string.Empty;

    /// <summary>
    /// Both references must be non-null for IsInitialized to report true.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Stops DoPurchase from starting a second InitiatePurchase while one is pending;
    /// ProcessPurchase, OnPurchaseFailed, a failed DoPurchase and ResetState clear it.
    /// </summary>
    private bool __purchaseInProcess;

    /// <summary>
    /// When true, receipts must pass a validator before a product is marked bought;
    /// LoadValidationSettings sets it from local prefs and RemoteSettings.
    /// </summary>
    private bool _useValidation;
    /// <summary>
    /// Makes ShareInfo send its Android message at most once per instance.
    /// </summary>
    private bool _isInfoShared;

    private static MgLocalPrefs _localPrefs;
    /// <summary>
    /// Caches MgLocalPrefs.instance on first access, which lets static members such as
    /// RequestSharedInfo use it too.
    /// </summary>
    private static MgLocalPrefs localPrefs
    {
        get
        {
            if (_localPrefs == null)
            {
                _localPrefs = MgLocalPrefs.instance;
            }
            return _localPrefs;
        }
    }

    /// <summary>
    /// Stored as the int 1 or 0.
    /// </summary>
    private const string _useValidationKey = "IAPProxyController_useValidation";
    /// <summary>
    /// Holds the country code as the int value of MageAppCountryCode.
    /// </summary>
    private const string _lastCountryCodeKey = "IAPProxyController_lastCountryCode";

    private InAppProducts _InAppProducts;

    /// <summary>
    /// Kept so DoDestroy can remove the same delegate instance from RemoteSettings.Updated.
    /// </summary>
    private RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

    public bool IsInitialized
    {
        get
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
    }

    /// <summary>
    /// Raised at the end of OnInitialized, after product data and broadcasts are done.
    /// </summary>
    public event System.Action OnInitializedComplite;

    /// <summary>
    /// Takes the first catalogue product's currency as the currency for all of them. Returns an
    /// empty string when the store is not initialized, when the catalogue is empty, when metadata
    /// or the code is missing, or when any exception is caught.
    /// </summary>
    public string getIsoCurrencyCode()
    {
        try
        {
            if (IsInitialized)
            {
                Product[] products = m_StoreController.products.all;
                if (products.Length > 0 && (products[0].metadata != null))
                {
                    if (products[0].metadata.isoCurrencyCode != null)
                    {
                        return products[0].metadata.isoCurrencyCode;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("IAPProxyController: getIsoCurrencyCode: " + e.Message + "/n" + e.StackTrace);
        }

        return string.Empty;
    }


    /// <summary>
    /// Returns null rather than an empty array before initialization; DoUpdateProductsData treats
    /// null as nothing to process.
    /// </summary>
    private Product[] GetAllInitilizedProducts()
    {
        if (!IsInitialized)
        {
            DebugUILog("IAPProxyController: GetAllInitilizedProducts failed. Initialization isn\'t finished.");
            return null;
        }
        return m_StoreController.products.all;
    }

    /// <summary>
    /// Lists store-specific IDs, not definition IDs. With onlyBoughtProducts, a product counts as
    /// bought when its receipt string is non-empty. Returns null before initialization, so callers
    /// must check for it.
    /// </summary>
    public List<string> GetAllInitilizedProducts(bool onlyBoughtProducts)
    {
        if (!IsInitialized)
        {
            DebugUILog("IAPProxyController: GetAllProducts failed. Initialization isn\'t finished");
            return null;
        }

        List<string> prods = new List<string>(m_StoreController.products.all.Length);

        Product[] products = m_StoreController.products.all;
        foreach (var prod in products)
        {
            if (onlyBoughtProducts)
            {
                if (!string.IsNullOrEmpty(prod.receipt))
                {
                    prods.Add(prod.definition.storeSpecificId);
                }
            }
            else
            {
                prods.Add(prod.definition.storeSpecificId);
            }
        }

        return prods;
    }

    /// <summary>
    /// Reads owned products straight from the Google Play plugin's Java side through JNI: its
    /// static instance, that instance's helper field, and the helper's '*'-separated OwnedProducts
    /// string. Any step that yields null stops the read. Any exception is caught, including when
    /// the Java class is missing on the current platform.
    /// </summary>
    private void ReadDataFromIAPPlugin()
    {
        try
        {
            AndroidJavaClass GooglePlayPurchasingClass = new AndroidJavaClass("com.unity.purchasing.googleplay.GooglePlayPurchasing");
            if (GooglePlayPurchasingClass == null)
            {
                DebugUILog(
                    "IAPProxyController: ReadDataFromIAPPlugin: can't get GooglePlayPurchasingClass");
                return;
            }
            AndroidJavaObject GooglePlayPurchasingObject = GooglePlayPurchasingClass.GetStatic<AndroidJavaObject>("instance");
            if (GooglePlayPurchasingObject == null)
            {
                DebugUILog(
                    "IAPProxyController: ReadDataFromIAPPlugin: can't get GooglePlayPurchasingObject");
                return;
            }

            AndroidJavaObject helper = GooglePlayPurchasingObject.Get<AndroidJavaObject>("helper");
            if (helper == null)
            {
                DebugUILog(
                    "IAPProxyController: ReadDataFromIAPPlugin: can't get helper");
                return;
            }
            string ownedProducts = helper.Get<string>("OwnedProducts");
            if (string.IsNullOrEmpty(ownedProducts))
            {
                DebugUILog(
                    "IAPProxyController: ReadDataFromIAPPlugin: can't get OwnedProducts or it is null");
                return;
            }

            // Example: "a**b*" splits into ["a", "b"] because empty entries are dropped.
            string[] bundles = ownedProducts.Split(new char[] { '*' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string b in bundles)
            {
                // TryShareInfo runs only when SetBundleAsBought returns true for a bundle.
                if (_InAppProducts.SetBundleAsBought(b))
                {
                    TryShareInfo();
                    DebugUILog(
                        "IAPProxyController: ReadDataFromIAPPlugin: Set bundle as bougt: ", b);
                }
            }

        }
        catch (Exception e)
        {
            DebugUILog(e.Message);
        }
    }

    //Главные события
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Store callback after UnityPurchasing.Initialize succeeds.
        DebugUILog("IAPProxyController: OnInitialized: Initialization is completed. Start updating products data...");


        // Loaded here so later ProcessPurchase and restore calls see the current validation flag.
        LoadValidationSettings();
        // Runs before DoUpdateProductsData so that bundles it marks bought are already visible to
        // GetUnlockByID when isBoughtOrActive is computed below.
        ReadDataFromIAPPlugin();

        //Обновить обработанные данные -- покупки, bundle-ы
        DoUpdateProductsData(GetAllInitilizedProducts(), true);

        // Each Messenger broadcast in this class that checks ContainsKey first is sent only when
        // the event has a registered listener.
        if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
        {
            Messenger.Broadcast<bool, string, bool, string>("mg_iapIdleRestored", false, string.Empty, true, string.Empty);
        }

        if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete"))
        {
            Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
        }

        InAppProducts.PrintAllProducts();

        if (OnInitializedComplite != null)
            OnInitializedComplite();

        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "FinishInit").SetStore().ToString(), 0L);
    }



    /// <summary>
    /// Converts store Product entries into IAPBaseProduct records and pushes them into
    /// InAppProducts. With onlyBaseInfo true, receipts are never parsed. With false, each product
    /// that has a receipt goes through GetGoogleReceiptData to fill in its order data.
    /// </summary>
    private void DoUpdateProductsData(Product[] allProduts, bool onlyBaseInfo = false)
    {
        InAppProducts.PrintAllProducts();

        // A null from GetAllInitilizedProducts before initialization ends here.
        if (allProduts == null)
        {
            return;
        }

        List<IAPBaseProduct> baseProducts = new List<IAPBaseProduct>(allProduts.Length);

        foreach (Product item in allProduts)
        {
            // bundle takes the definition ID, not the store-specific ID that
            // GetAllInitilizedProducts(bool) returns.
            IAPBaseProduct baseProduct = new IAPBaseProduct("dummy")
            {
                bundle = item.definition.id,
                description = item.metadata.localizedDescription,
                priceString = item.metadata.localizedPriceString,
                title = item.metadata.localizedTitle,
            };

            if (!onlyBaseInfo)
            {
                if (item.hasReceipt)
                {
                    GetGoogleReceiptData(item, ref baseProduct, null);
                }
            }
            // Assigned after receipt parsing, so the final flag is hasReceipt OR an existing
            // unlock in InAppProducts, whatever GetGoogleReceiptData set just above.
            baseProduct.isBoughtOrActive = item.hasReceipt || _InAppProducts.GetUnlockByID(baseProduct.bundle);

            baseProducts.Add(baseProduct);
        }

        // Updates are applied in a second pass, only after every product has been converted.
        foreach (IAPBaseProduct item in baseProducts)
        {
            DebugUILog("IAPProxyController: DoUpdateProductsData: Coplete. Call UpdateProductData of InAppProducts for: ", item.bundle);
            _InAppProducts.UpdateProduct(item);

            if (item.isBoughtOrActive)
            {
                TryShareInfo();
            }
        }
    }

    /**
	 * 
	 * Returns false if validation receipt is failed
	 * 
	 */
    private bool GetGoogleReceiptData(Product item, ref IAPBaseProduct baseProduct, CrossPlatformValidator validator)
    {
        // When validation is off, or a validated receipt lists this product's definition ID, the
        // method marks baseProduct bought and copies autoRenewing, orderId and purchaseTime from
        // the receipt's JSON. An IAPSecurityException clears isBoughtOrActive and returns false;
        // other exceptions reach the caller.
        try
        {
            bool result = false;
            if (_useValidation)
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                IPurchaseReceipt[] resultValidate = validator.Validate(item.receipt);
                // Requires a non-null first entry, then scans the whole array; a matching product
                // ID on any entry is enough.
                if (resultValidate != null && resultValidate.Length > 0 && resultValidate[0] != null)
                {
                    foreach (IPurchaseReceipt iter in resultValidate)
                    {
                        if (iter != null && iter.productID == item.definition.id)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                result = true;
            }

            if (result)
            {
                DebugUILog(
                    "IAPProxyController: GetGoogleReceiptData: receipt of \'",
                    baseProduct.bundle, "\' is validated. Start parsing receipt.");


                baseProduct.isBoughtOrActive = true;
                // Parses the raw receipt string; the fields are read from its json member.
                GooglePurchaseData googleReceipt = new GooglePurchaseData(item.receipt);

                baseProduct.autoRenewing = googleReceipt.json.autoRenewing;
                baseProduct.orderId = googleReceipt.json.orderId;
                baseProduct.purchaseTime = googleReceipt.json.purchaseTime;

                DebugUILog(
                    "IAPProxyController: GetGoogleReceiptData: Parsing receipt of \'",
                    baseProduct.bundle, "\' is successful");

                return true;
            }
            else
            {
                DebugUILog("IAPProxyController: GetGoogleReceiptData: Validation receipt of \'",
                    baseProduct.bundle, "\' is failed!!!");
            }
        }
        catch (IAPSecurityException e)
        {
            DebugUILog("IAPProxyController: GetGoogleReceiptData: Invalid receipt of \'",
                    baseProduct.bundle, "\'!!! \n", e.Message);

            baseProduct.isBoughtOrActive = false;
        }

        return false;
    }

    /// <summary>
    /// The broadcast carries IsInitialized, which stays false here unless an earlier initialization
    /// already set the static references.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        DebugUILog("IAPProxyController: Initialization is failed: ", error.ToString());

        if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete"))
        {
            Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
        }

        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "ErrorInit").SetStore().ToString(), error.ToString());
    }

    //Restore
    public void RestoreProducts()
    {
        // Does nothing before initialization.
        if (!IsInitialized)
        {
            return;
        }

        DebugUILog("IAPProxyController: RestorePurchases started ...");

        // Uses the Apple extension. When the provider returns none, the restore is treated as
        // failed and product data is not refreshed.
        IAppleExtensions ext = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        if (ext != null)
        {
            ext.RestoreTransactions(OnRestoreProductsFinished);
        }
        else
        {
            OnRestoreProductsFinished(false);
        }

        // Reports success with a flag string right after the restore is started, without waiting
        // for the RestoreTransactions callback.
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
        {
            Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Restore, string.Empty, true, "forceFlag");
        }
    }

    /// <summary>
    /// Callback for RestoreTransactions. On success it rereads all products with receipt parsing
    /// enabled, then lets InAppProducts send its restore events.
    /// </summary>
    private void OnRestoreProductsFinished(bool result)
    {
        if (!result)
        {
            DebugUILog("IAPProxyController: RestorePurchases finished with fail.");
            return;
        }

        //Обновить обработанные данные -- покупки, bundle-ы
        DoUpdateProductsData(GetAllInitilizedProducts(), false);

        DebugUILog("IAPProxyController: OnRestoreProductsFinished.");

        _InAppProducts.SendRestoreEvents();
    }


    //Purchase
    public void DoPurchase(string productName)
    {
        // Starts an asynchronous purchase for a product name that InAppProducts maps to a store
        // ID. It returns early without any broadcast when the store is not initialized or a
        // purchase is pending. Other failures are collected in result and broadcast as a failed
        // mg_iapActionComplete.
        DebugUILog("IAPProxyController: DoPurchase: Atempt ot purchase ", productName, "...");
        if (!IsInitialized)
        {
            DebugUILog("IAPProxyController: DoPurchase: Purchase is failed! IsInitialized is false ");
            return;
        }

        if (__purchaseInProcess)
        {
            DebugUILog("IAPProxyController: DoPurchase: Purchase is failed! __purchaseInProcess == true ");
            return;
        }

        string result = string.Empty;

        if (IsInitialized)
        {
            try
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(_InAppProducts.GetInAppProductID(productName));

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    DebugUILog(
                        "IAPProxyController: Purchasing product asychronously: ",
                        product.definition.id);// ... buy the product. Expect a response either
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, which
                    // clear the flag set just below.
                    m_StoreController.InitiatePurchase(product);

                    // Set after InitiatePurchase, so the flag stays false if that call throws.
                    __purchaseInProcess = true;

                    GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "StartPurch").SetStore().ToString(), product.definition.id);
                }
                else
                {
                    result = "PurchaseFailureReason: Can not purchase product, either is not found or is not available for purchase.";
                    GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "ErrorPurch").SetStore().ToString(), "notFoundNotAvailable");
                }
            }
            // Otherwise ...
            catch (Exception e)
            {
                result = "Exception during purchase:" + e.Message;
                GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "ErrorPurch").SetStore().ToString(), e.Message);
            }
        }
        else
        {
            result = "InApp is not initialized.";
        }

        // An empty result means the purchase was started, so nothing is broadcast yet.
        if (!string.IsNullOrEmpty(result))
        {
            DebugUILog("IAPProxyController: DoPurchase: Purchase is failed: Product: ", productName, ".", result);

            if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
            {
                Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, productName, false, result);
            }

            __purchaseInProcess = false;
        }
    }

    /// <summary>
    /// Store callback for a finished transaction. Without validation, a receipt alone marks the
    /// bundle bought; with validation, the product goes through DoUpdateProductsData so its receipt
    /// is checked and parsed. The final broadcast takes its success value from InAppProducts'
    /// unlock state. When there is no receipt, two mg_iapActionComplete broadcasts go out: the
    /// explicit failure and then the general one.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A consumable product has been purchased by this user.
        DebugUILog("IAPProxyController: ProcessPurchase: PASS. Product: ", e.purchasedProduct.definition.id, " receipt = ", e.purchasedProduct.hasReceipt.ToString());


        // Cleared first so a new purchase can start whatever happens below.
        __purchaseInProcess = false;

        if (!_useValidation)
        {
            if (e.purchasedProduct.hasReceipt)
            {
                _InAppProducts.SetBundleAsBought(e.purchasedProduct.definition.id);
                TryShareInfo();
                GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "FinishPurch").SetStore().ToString(), e.purchasedProduct.definition.id);
            }
            else
            {
                DebugUILog("IAPProxyController: ProcessPurchase: Product: ", e.purchasedProduct.definition.id, "does not have receipt");
                if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
                {
                    Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, e.purchasedProduct.definition.id, false, "no receipt");
                }
                GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "ErrorPurch").SetStore().ToString(), e.purchasedProduct.definition.id + "_noReceip");
            }
        }
        else
        {
            //Обновить обработанные данные -- покупки, bundle-ы
            DoUpdateProductsData(new Product[] { e.purchasedProduct }, false);
        }

        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
        {
            // Success here means the unlock state InAppProducts now reports, not just that the
            // store delivered the product.
            Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete",
                IAPAction.Purchase, e.purchasedProduct.definition.id,
                _InAppProducts.GetUnlockByID(e.purchasedProduct.definition.id), string.Empty);
        }

        DebugUILog("IAPProxyController: ProcessPurchase: Complete. Product: ", e.purchasedProduct.definition.id);

        return PurchaseProcessingResult.Complete;
    }

    //OnPurchaseFailed
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Clears the pending flag so DoPurchase accepts the next request.
        __purchaseInProcess = false;
        DebugUILog(string.Format("IAPProxyController: OnPurchaseFailed: FAIL. Product: ", product.definition.storeSpecificId, ". PurchaseFailureReason: ", failureReason.ToString()));
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
        {
            Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete",
                IAPAction.Purchase, product.definition.id, false, failureReason.ToString());
        }
        // Concatenation with an empty string gives the enum's name.
        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "ErrorPurch").SetStore().ToString(), string.Empty + failureReason);
    }


    //Методы для работы IAP


    private void LoadValidationSettings()
    {
        // Validation applies only to the apple and google stores; any other store forces it off
        // without reading prefs.
        MageAppStore store = PrjSettings.instance.activePlatformSettings.appStore;
        if (store != MageAppStore.apple && store != MageAppStore.google)
        {
            _useValidation = false;
            DebugUILog("IAPProxyController: LoadValidationSettings: (unsupported store \'",
                store.ToString(), "\') Set useValidation to: ", _useValidation.ToString());
            return;
        }

        
        // Without a stored key, the field keeps its current value.
        if (localPrefs.HasKey(_useValidationKey))
        {
            int useValidation = 0;
            localPrefs.GetInt(_useValidationKey, ref useValidation);
            _useValidation = (useValidation > 0) ? true : false;
        }
        DebugUILog("IAPProxyController: LoadValidationSettings: Loaded (from localPrefs) useValidation : ",
            _useValidation.ToString());

        // The stored pref is the default, and a RemoteSettings bool named after the store
        // overrides it. A changed value is written back to prefs. Example: store google, pref 1,
        // remote "google_iap_useValidation" false gives _useValidation false and a stored 0.
        bool lastValue = _useValidation;

        //Читакем RemoteSettings, если есть ставим ему св-во _useValidation
        _useValidation = RemoteSettings.GetBool(PrjSettings.instance.activePlatformSettings.appStore + "_iap_useValidation", _useValidation);

        if (lastValue != _useValidation)
        {
            localPrefs.SetInt(_useValidationKey, (_useValidation) ? 1 : 0);
            DebugUILog("IAPProxyController: LoadValidationSettings: (RemoteSettings) Set useValidation to: ", _useValidation.ToString());
        }
    }

    /// <summary>
    /// Reply to mg_iapReqProduct; unlike most broadcasts here, it is sent without a listener check.
    /// </summary>
    private void OnRequestProductData()
    {
        Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
    }

    /// <summary>
    /// Reply to mg_iapCreateUIView; mg_iapShowUIView carries whether a view was created.
    /// </summary>
    private void OnCreateUIView(string activeProductName, GameObject parentUIView)
    {
        bool result = false;
        if (CreateInAppUIView(activeProductName, parentUIView))
        {
            __activeProductName = activeProductName;
            result = true;
        }
        Messenger.Broadcast<bool>("mg_iapShowUIView", result);
    }

    private void OnCloseUIView(bool refreshBoughtProducts)
    {
        CloseInAppUIView(refreshBoughtProducts);
    }

    /// <summary>
    /// Purchase buys the product remembered from the open UI view and ignores productId;
    /// PurchasePick buys productId directly. Any other action is ignored.
    /// </summary>
    public void OnAction(IAPAction cmd, string productId)
    {
        switch (cmd)
        {
            case IAPAction.Restore:
                {
                    RestoreProducts();
                    break;
                }
            case IAPAction.Purchase:
                {
                    DoPurchase(__activeProductName);
                    break;
                }
            case IAPAction.PurchasePick:
                {
                    DoPurchase(productId);
                    break;
                }
            default:
                break;
        }
    }

    private void ResetState()
    {
        __purchaseInProcess = false;
    }

    /// <summary>
    /// DoDestroy removes the listeners registered here. The remote settings handler runs once
    /// straight away and is then subscribed for later updates.
    /// </summary>
    protected override void DoAwake()
    {
        base.DoAwake();

        ResetState();

        // Must be set before Start and the store callbacks, which use _InAppProducts without null
        // checks.
        _InAppProducts = InAppProducts.instance;

        Messenger.AddListener("mg_iapReqProduct", OnRequestProductData);
        Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        Messenger.AddListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        Messenger.AddListener<IAPAction, string>("mg_iapAction", OnAction);

        HandleRemoteUpdate();
        remoteUpdateHandler = HandleRemoteUpdate;
        RemoteSettings.Updated += remoteUpdateHandler;
    }

    protected override void DoDestroy()
    {
        if (remoteUpdateHandler != null)
        {
            RemoteSettings.Updated -= remoteUpdateHandler;
        }

        // RemoveListener is called only for events still present in the table.
        if (Messenger.eventTable.ContainsKey("mg_iapReqProduct"))
        {
            Messenger.RemoveListener("mg_iapReqProduct", OnRequestProductData);
        }
        if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
        {
            Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        }
        if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView"))
        {
            Messenger.RemoveListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        }
        if (Messenger.eventTable.ContainsKey("mg_iapAction"))
        {
            Messenger.RemoveListener<IAPAction, string>("mg_iapAction", OnAction);
        }

        base.DoDestroy();
    }

    private void HandleRemoteUpdate()
    {
    }

    //Получаем саму информацию о нашей стране из строки, которую нам передали в рантайме
    private string IAPMetaInfoToCodeCountry(string info)
    {
        // Splits on '_' and '@', drops empty tokens and returns the second token. Example:
        // "abc_US@x" gives ["abc", "US", "x"] and returns "US"; input with fewer than two tokens
        // returns an empty string.
        char[] delims = new char[] { '_', '@' };
        string[] words = info.Split(delims, StringSplitOptions.RemoveEmptyEntries);

        if (words != null)
            if (words.Length >= 2)
                return words[1];

        return string.Empty;
    }

    //Получить информацию о нахождении в стране от IAP-компонентов, оболочек Native Android 
    public void ReceiveMageIAPMetaInfo(string info)
    {
        // Entry point for native Android messages; null or empty info is ignored.
        if (!string.IsNullOrEmpty(info))
        {
            string country = IAPMetaInfoToCodeCountry(info);

            DebugUILog("IAPProxyController: Received IAP info:", info, "  Country: ", country);

            if (string.IsNullOrEmpty(country))
            {
                DebugUILog("IAPProxyController: ReceiveMageIAPMetaInfo: county string is empty.");
                return;
            }

            // UN is passed as ConvertToEnum's default value.
            _InAppProducts.CountryCode = country.ConvertToEnum<MageAppCountryCode>(MageAppCountryCode.UN);

            //Сохраняем публичное св-во codeCountry, которое определено в этом же классе
            localPrefs.SetInt(_lastCountryCodeKey, (int)_InAppProducts.CountryCode);
            // Saved at once so the code is kept even if the app ends soon after.
            localPrefs.Save(true);

            DebugUILog("IAPProxyController: Saved Country Code:", _InAppProducts.CountryCode.ToString());
        }
    }


    /// <summary>
    /// Runs after DoAwake. For the xiaomi store, purchasing initialization waits for
    /// XiaomiLoginService to report a successful login, and a failed login leaves the store
    /// uninitialized. Other stores initialize at once.
    /// </summary>
    private void Start()
    {
        _InAppProducts.DoRunInit();

        if (PrjSettings.instance.activePlatformSettings.appStore == MageAppStore.xiaomi)
        {
            var xiaomiLoginService = new XiaomiLoginService();
            xiaomiLoginService.Init(
                (result) =>
                {
                    if (result)
                    {
                        DebugUILog("IAPProxyController: Start: XiaomiLoginService returned true. Initialization is started.");
                        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "XiaomiLogin").SetStore().ToString(), "ok");
                        Initialize(_InAppProducts.GetInAppProducts());
                    }
                    else
                    {
                        DebugUILog("IAPProxyController: Start: XiaomiLoginService returned false. Initialization is failed.");
                        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "XiaomiLogin").SetStore().ToString(), "fail");
                        return;
                    }
                }
            );
        }
        else
        {
            Initialize(_InAppProducts.GetInAppProducts());
        }
    }

    /// Работа с InAppUI

    MageAppUIViewMode _iapUIViewMode;

    /// <summary>
    /// MageAppUIViewMode.none means no purchase view is open.
    /// </summary>
    public MageAppUIViewMode iapUIViewMode
    {
        get
        {
            return _iapUIViewMode;
        }
    }


    GameObject _iapUIViewInstance;

    /// <summary>
    /// Returns false and creates nothing in three cases: the free app's full version is installed
    /// (the request is handed to the mg_fvtAction flow), a view or view mode is already active, or
    /// the prefab for the language cannot be loaded.
    /// </summary>
    private bool CreateInAppUIView(string productId, GameObject parentUIView)
    {
        // если это Фри версия и установлен ее сестринский возвращаем FALSE - прерываем цепочку
        AppSettings appSettings = AppSettings.instance;

        if (appSettings.appInfo.activeAppType == MageAppType.free &&
            SysUtilsProxy.AppIsInstalled(appSettings.appInfo.GetFullVersionAppUrl()))
        {
            Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
            return false;
        }

        // Only one purchase view may exist at a time.
        if (_iapUIViewInstance != null || _iapUIViewMode != MageAppUIViewMode.none)
        {
            return false;
        }

        var uriPrefabs = AppSettings.instance.iap.uriPrefabs;
        var uri = uriPrefabs.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);
        GameObject instancePefab = Resources.Load(uri) as GameObject;
        if (instancePefab == null)
        {
            return false;
        }
        _iapUIViewInstance = GameObject.Instantiate(instancePefab);

        _iapUIViewMode = AppSettings.instance.iap.uiViewMode;
        // The mode bits are OR-ed into the global AppState mask; RealaseInAppUIView removes them
        // again.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _iapUIViewMode;

        _iapUIViewInstance.name = instancePefab.name;
        if (parentUIView)
        {
            // Setting transform.parent keeps the world position, so the prefab's local position
            // and scale are applied again after parenting.
            _iapUIViewInstance.transform.parent = parentUIView.transform;
            _iapUIViewInstance.transform.localPosition = instancePefab.transform.localPosition;
            _iapUIViewInstance.transform.localScale = instancePefab.transform.localScale;
        }

        __activeProductName = productId;

        return true;
    }

    /// <summary>
    /// Set while a close is waiting on its coroutine.
    /// </summary>
    private bool __isclosing = false;

    /// <summary>
    /// Close sequence: reactivate this object, broadcast mg_iapUIViewBeforeClose, fire the
    /// PlayMaker event if enabled, wait timeWaitBeforeClose, then release the view and broadcast
    /// mg_iapUIViewAfterClose. Repeated requests are dropped until the callback clears __isclosing.
    /// </summary>
    private void CloseInAppUIView(bool refreshedPurchases)
    {
        if (__isclosing)
        {
            return;
        }
        __isclosing = true;

        // StartCoroutine needs an active GameObject, so the object is switched back on first.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        Messenger.Broadcast<bool>("mg_iapUIViewBeforeClose", refreshedPurchases);

        var iapSettings = AppSettings.instance.iap;
        if (iapSettings.broadcastPMEvents)
        {
            PlayMakerFSM.BroadcastEvent("MG_IAP_BEFORE_CLOSE_UIVIEW");
        }

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(iapSettings.timeWaitBeforeClose,
        () =>
                    {
                        RealaseInAppUIView();
                        Messenger.Broadcast<bool>("mg_iapUIViewAfterClose", refreshedPurchases);
                        if (iapSettings.broadcastPMEvents)
                        {
                            PlayMakerFSM.BroadcastEvent("MG_IAP_CLOSE_UIVIEW");
                        }

                        __isclosing = false;
                    }
        ));
    }

    /// <summary>
    /// Returns true when no view mode was active at call time. It also clears the pending-purchase
    /// flag through ResetState.
    /// </summary>
    public bool RealaseInAppUIView()
    {
        ResetState();

        var appState = AppState.instance;
        // Clears only the IAP bits. Example: AppState mode 0b0110 with IAP mode 0b0100 leaves
        // 0b0010.
        appState.uiViewMode &= ~_iapUIViewMode;

        var closeApp = _iapUIViewMode == MageAppUIViewMode.none;
        _iapUIViewMode = MageAppUIViewMode.none;

        if (_iapUIViewInstance != null)
        {
            Destroy(_iapUIViewInstance);
            _iapUIViewInstance = null;
        }

        return closeApp;
    }

    /// <summary>
    /// Takes any number of string fragments; the body is empty, so these log calls produce no
    /// output.
    /// </summary>
    private static void DebugUILog(params string[] text)
    {
    }

    /// <summary>
    /// Only the first call per instance reaches ShareInfo.
    /// </summary>
    private void TryShareInfo()
    {
        if (_isInfoShared)
            return;

        ShareInfo();
        _isInfoShared = true;
    }

    private static void ShareInfo()
    {
        var appTag = AppSettings.instance.appInfo.appTag;
        MTK.Services.Android.AndroidMessages.SendMessage(MTK.Services.Android.AndroidMessages.SendAction.IAPShares, appTag);
    }

    /// <summary>
    /// Returns whatever AndroidMessages holds for the IAPShares action.
    /// </summary>
    public static string[] GetSharedInfo()
    {
        return MTK.Services.Android.AndroidMessages.ReadMessages(MTK.Services.Android.AndroidMessages.SendAction.IAPShares);
    }

    /// <summary>
    /// Sends the share request only while the firstRunApp pref key is absent.
    /// </summary>
    public static void RequestSharedInfo()
    {
        if (!localPrefs.HasKey("firstRunApp"))
        {
            MTK.Services.Android.AndroidMessages.SendMessage(MTK.Services.Android.AndroidMessages.SendAction.IAPShareRequest, "=)");
        }
    }

    /// <summary>
    /// Maps non_consumable to NonConsumable and every other type to Subscription, so no product is
    /// registered as Consumable.
    /// </summary>
    ProductType ToPT(MTK.Services.IAP.IAPProductType source)
    {
        if (source == MTK.Services.IAP.IAPProductType.non_consumable)
        {
            return ProductType.NonConsumable;
        }
        return ProductType.Subscription;
    }

    /// <summary>
    /// Ignored once initialized. Each bundle of each product is added as its own store product with
    /// that product's type.
    /// </summary>
    public void Initialize(List<MTK.Services.IAP.IAPProduct> products, string store_name = null)
    {
        if (IsInitialized)
        {
            DebugUILog("IAPProxyController: Initialize: Can not initialize ! It is already initialixed!");
            return;
        }

        DebugUILog("IAPProxyController: Initialize: Start initializing...");

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Without a store name, each bundle string serves as its own ID on every store.
        if (string.IsNullOrEmpty(store_name))
        {
            DebugUILog("IAPProxyController: Initialize: To initialization added:");
            foreach (var prod in products)
            {
                DebugUILog("- Product: ", prod.productName, ":");

                foreach (string bundle in prod.GetAllBundles())
                {
                    builder.AddProduct(bundle, ToPT(prod.productType));
                    DebugUILog(" --- ", bundle);
                }
            }
        }
        else
        {
            DebugUILog("IAPProxyController: Initialize: To initialization added (", store_name, "):");
            foreach (var prod in products)
            {
                DebugUILog("- Product", prod.productName, ":");

                foreach (string bundle in prod.GetAllBundles())
                {
                    builder.AddProduct(bundle, ToPT(prod.productType),
                        new IDs() { { bundle, store_name } });
                    DebugUILog(" ---- ", bundle);
                }
            }
        }

        // The answer comes asynchronously through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);

        DebugUILog("IAPProxyController: Initialize: Initializing InApp process is runned.");

        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(new MtkAnalyticsKey("iap", "StartInit").SetStore().ToString(), 0L);
    }
}

/// <summary>
/// Adapter for the Unity store service: Init starts the store with the AppStoreSettings resource,
/// OnInitialized then starts a login, and the login result reaches callbackaction as true or false.
/// An initialization failure is only logged, so the callback is not invoked then.
/// </summary>
public class XiaomiLoginService : UnityEngine.Store.ILoginListener
{
    public System.Action<bool> callbackaction;

    public void OnInitialized()
    {
        Debug.Log("XiaomiLoginService: Initialization succeeded.");
        // login
        UnityEngine.Store.StoreService.Login(this);
    }

    public void OnInitializeFailed(string message)
    {
        Debug.Log("XiaomiLoginService: Initialization failed.");
    }

    public void OnLogin(UnityEngine.Store.UserInfo userInfo)
    {
        Debug.Log(string.Format("XiaomiLoginService: Login successful: userId {0}, channel {1}",
                                userInfo.userId, userInfo.channel));
        if (callbackaction != null)
        {
            callbackaction.Invoke(true);
        }
    }

    public void OnLoginFailed(string message)
    {
        Debug.Log("XiaomiLoginService: Login failed.");
        if (callbackaction != null)
        {
            callbackaction.Invoke(false);
        }
    }

    /// <summary>
    /// The callback is stored before the store starts, so it is in place for the login callbacks.
    /// </summary>
    public void Init(System.Action<bool> callback)
    {
        callbackaction = callback;

        var appStoreSettings = Resources.Load<AppStoresSupport.AppStoreSettings>("AppStoreSettings");

        UnityEngine.Store.StoreService.Initialize(appStoreSettings.getAppInfo(), this);
    }
}
