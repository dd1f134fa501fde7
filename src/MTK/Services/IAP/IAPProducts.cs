using System;
using System.Collections.Generic;

namespace MTK.Services.IAP
{
    public enum IAPProductType { non_consumable, subscription }

    public class IAPProduct
    {
        public string productName;
        public IAPProductType productType;
        public IEnumerable<string> GetAllBundles() { throw new NotImplementedException("skeleton"); }
    }

    public class IAPBaseProduct
    {
        public string bundle;
        public string description;
        public string priceString;
        public string title;
        public bool isBoughtOrActive;
        public bool autoRenewing;
        public string orderId;
        public long purchaseTime;
        public IAPBaseProduct(string bundle) { this.bundle = bundle; }
    }
}
