using System.Collections.Generic;

namespace MTK.Services.IAP
{
    public enum IAPProductType { non_consumable, subscription }

    /// <summary>A product of the products data: its name, type and store bundle ids (the first is its own).</summary>
    public class IAPProduct
    {
        public string productName;
        public IAPProductType productType;
        public List<string> bundles = new List<string>();
        public IAPBaseProduct storeInfo;

        public IEnumerable<string> GetAllBundles()
        {
            return bundles;
        }
    }

    /// <summary>A product as the store describes it.</summary>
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

        public IAPBaseProduct(string bundle)
        {
            this.bundle = bundle;
        }
    }
}
