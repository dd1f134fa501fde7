/*
 * Reads the product list from a JSON resource on first use and answers lookups by name and by
 * bundle, while each product's unlock is an int in MgLocalPrefs keyed by its name. Store updates
 * go through FindByBundle, which matches any of a product's bundles, and unlock through
 * SetBundleAsBought. SendRestoreEvents then reports each unlocked product. GooglePurchaseData
 * unwraps a receipt whose purchase JSON is nested as text two levels deep.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using MTK.Services.IAP;
using UnityEngine;

/// <summary>The app's products (Resources IAP/InAppProducts.json) and their unlocks, kept in MgLocalPrefs.</summary>
public class InAppProducts
{
    private const string dataPath = "IAP/InAppProducts";
    private const string unlockKey = "InAppProducts_unlock_";
    private const string countryCodeKey = "IAPProxyController_lastCountryCode";

    /// <summary>
    /// IncludeFields is needed because IAPProduct keeps its data in public fields, and the
    /// converter reads productType by name, such as "subscription".
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

    private static InAppProducts _instance;

    /// <summary>The products of the current local prefs: renewed with MgLocalPrefs.instance.</summary>
    public static InAppProducts instance
    {
        get
        {
            // A new MgLocalPrefs instance yields a new InAppProducts, so loaded products, store
            // info and CountryCode are dropped and the products are reloaded on next use.
            if (_instance == null || _instance._prefs != MgLocalPrefs.instance)
            {
                _instance = new InAppProducts();
            }
            return _instance;
        }
    }

    private readonly MgLocalPrefs _prefs = MgLocalPrefs.instance;
    private List<IAPProduct> _products;

    public MageAppCountryCode CountryCode { get; set; }

    private List<IAPProduct> products
    {
        get
        {
            if (_products == null)
            {
                _products = Load();
            }
            return _products;
        }
    }

    public void DoRunInit()
    {
        _products = Load();
        int code = 0;
        // The saved code is applied only when GetInt reports success; the int is cast as is, so
        // its meaning follows the order of MageAppCountryCode.
        if (MgLocalPrefs.instance.GetInt(countryCodeKey, ref code))
        {
            CountryCode = (MageAppCountryCode)code;
        }
    }

    public List<IAPProduct> GetInAppProducts()
    {
        return products;
    }

    public string GetInAppProductID(string productName)
    {
        var product = products.Find(p => p.productName == productName);
        // An unknown name, or a product with no bundles, gives an empty string rather than null.
        return product != null && product.bundles.Count > 0 ? product.bundles[0] : string.Empty;
    }

    public bool GetUnlock(string productName)
    {
        int unlocked = 0;
        MgLocalPrefs.instance.GetInt(unlockKey + productName, ref unlocked);
        // A missing key leaves 0, so a product never set counts as locked.
        return unlocked > 0;
    }

    public bool GetUnlockByID(string bundle)
    {
        var product = FindByBundle(bundle);
        return product != null && GetUnlock(product.productName);
    }

    /// <summary>Unlocks the product of the bundle; true only when it was a known product still locked.</summary>
    public bool SetBundleAsBought(string bundle)
    {
        var product = FindByBundle(bundle);
        // An unknown or already unlocked product writes nothing and returns false, so callers can
        // tell a new unlock from a repeat.
        if (product == null || GetUnlock(product.productName))
        {
            return false;
        }
        var prefs = MgLocalPrefs.instance;
        prefs.SetInt(unlockKey + product.productName, 1);
        prefs.Save();
        return true;
    }

    /// <summary>Keeps the store's data of the product; a bought one is unlocked.</summary>
    public void UpdateProduct(IAPBaseProduct product)
    {
        // Any of the product's bundles matches, not only its first.
        var known = FindByBundle(product.bundle);
        if (known == null)
        {
            Debug.LogWarning("InAppProducts: UpdateProduct: unknown bundle " + product.bundle);
            return;
        }
        known.storeInfo = product;
        // Store info is kept even when not bought, and a not-bought report leaves an existing
        // unlock in place.
        if (product.isBoughtOrActive)
        {
            SetBundleAsBought(product.bundle);
        }
    }

    /// <summary>Tells the listeners that each unlocked product was restored.</summary>
    public void SendRestoreEvents()
    {
        foreach (var product in products)
        {
            if (GetUnlock(product.productName))
            {
                // The id sent is the product's first bundle, even when the unlock came through
                // another of its bundles.
                Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Restore, GetInAppProductID(product.productName), true, string.Empty);
            }
        }
    }

    public static void PrintAllProducts()
    {
        var self = instance;
        foreach (var p in self.products)
        {
            var info = p.storeInfo;
            Debug.Log(string.Format("InAppProducts: {0} ({1}) [{2}] unlocked: {3}; store: {4} {5}", p.productName, p.productType,
                string.Join(", ", p.bundles), self.GetUnlock(p.productName), info != null ? info.title : "-", info != null ? info.priceString : "-"));
        }
    }

    private IAPProduct FindByBundle(string bundle)
    {
        // When a bundle is listed under two products, the earlier one in the data wins.
        return products.Find(p => p.bundles.Contains(bundle));
    }

    private static List<IAPProduct> Load()
    {
        // Resources paths carry no extension, so this loads IAP/InAppProducts.json as a TextAsset.
        var data = Resources.Load<TextAsset>(dataPath);
        if (data == null)
        {
            Debug.LogError("InAppProducts: no products data at " + dataPath);
            // An empty list keeps lookups working: any name gives an empty id and no bundle
            // matches.
            return new List<IAPProduct>();
        }
        return JsonSerializer.Deserialize<List<IAPProduct>>(data.text, jsonOptions);
    }
}

/// <summary>The purchase data of a Google Play receipt: its Payload holds the purchase as JSON text.</summary>
public class GooglePurchaseData
{
    public class Json
    {
        public bool autoRenewing;
        public string orderId;
        public long purchaseTime;
    }

    public Json json;

    public GooglePurchaseData(string receipt)
    {
        // The receipt's Payload is a string of JSON whose json property is another string of JSON;
        // each layer is parsed in turn, and a missing property throws.
        using (var doc = JsonDocument.Parse(receipt))
        using (var payload = JsonDocument.Parse(doc.RootElement.GetProperty("Payload").GetString()))
        {
            json = JsonSerializer.Deserialize<Json>(payload.RootElement.GetProperty("json").GetString(), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
