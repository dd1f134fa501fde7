// Stand-in for Unity IAP's configuration (UnityEngine.Purchasing): the purchasing module and the product list builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    // The module of the device's own store. The stand-in's device is Android, so its store is Google Play.
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        internal string storeName { get; private set; }

        private StandardPurchasingModule(string storeName)
        {
            this.storeName = storeName;
        }

        public static StandardPurchasingModule Instance()
        {
            // Always Google Play in this stub, whatever the platform, unlike Unity IAP, whose
            // standard module picks the store of the platform it runs on.
            if (_instance == null)
                _instance = new StandardPurchasingModule("GooglePlay");
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly string storeName;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder(string storeName)
        {
            this.storeName = storeName;
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            StandardPurchasingModule standard = module as StandardPurchasingModule;
            // Unity IAP also takes custom modules; this stub throws for them.
            if (standard == null)
                throw new ArgumentException("ConfigurationBuilder: unknown purchasing module", "module");
            return new ConfigurationBuilder(standard.storeName);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        // A product added twice keeps its first definition.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("ConfigurationBuilder: a product needs an id", "id");
            if (products.Exists(p => p.id == id))
                return this;
            string storeSpecificId = storeIDs == null ? id : storeIDs.IdInStore(storeName, id);
            products.Add(new ProductDefinition(id, storeSpecificId, type));
            return this;
        }
    }
}
