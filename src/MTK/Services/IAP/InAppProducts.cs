using System;
using System.Collections.Generic;
using MTK.Services.IAP;

public class InAppProducts
{
    public static InAppProducts instance { get { throw new NotImplementedException("skeleton"); } }
    public MageAppCountryCode CountryCode { get; set; }
    public void DoRunInit() { throw new NotImplementedException("skeleton"); }
    public List<IAPProduct> GetInAppProducts() { throw new NotImplementedException("skeleton"); }
    public string GetInAppProductID(string productName) { throw new NotImplementedException("skeleton"); }
    public bool GetUnlock(string productName) { throw new NotImplementedException("skeleton"); }
    public bool GetUnlockByID(string bundle) { throw new NotImplementedException("skeleton"); }
    public bool SetBundleAsBought(string bundle) { throw new NotImplementedException("skeleton"); }
    public void UpdateProduct(IAPBaseProduct product) { throw new NotImplementedException("skeleton"); }
    public void SendRestoreEvents() { throw new NotImplementedException("skeleton"); }
    public static void PrintAllProducts() { throw new NotImplementedException("skeleton"); }
}

public class GooglePurchaseData
{
    public class Json
    {
        public bool autoRenewing;
        public string orderId;
        public long purchaseTime;
    }
    public Json json;
    public GooglePurchaseData(string receipt) { throw new NotImplementedException("skeleton"); }
}
