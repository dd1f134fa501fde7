// Stand-in for Unity IAP's product catalogue types (UnityEngine.Purchasing): products, definitions, metadata, store ids.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    /// <summary>
    /// Lacks Unity IAP's decimal localizedPrice; only the price string is given.
    /// </summary>
    public class ProductMetadata
    {
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }

        internal ProductMetadata(string title, string description, string priceString, string currencyCode)
        {
            localizedTitle = title;
            localizedDescription = description;
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
        }
    }

    /// <summary>
    /// Lacks Unity IAP's transactionID.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        // The store's receipt of a purchase of this product; null while it is not owned.
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    /// <summary>
    /// Lacks Unity IAP's WithStoreSpecificID.
    /// </summary>
    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return (Product[])_products.Clone(); }
        }

        // Finds a product by its own id or, failing that, by its id in the store.
        public Product WithID(string id)
        {
            foreach (Product product in _products)
            {
                if (product.definition.id == id)
                    return product;
            }
            foreach (Product product in _products)
            {
                if (product.definition.storeSpecificId == id)
                    return product;
            }
            return null;
        }
    }

    // The ids a product has in particular stores: new IDs { { "id_in_store", "StoreName" } }.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _idByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                _idByStore[store] = id;
        }

        internal string IdInStore(string store, string defaultId)
        {
            string id;
            return _idByStore.TryGetValue(store, out id) ? id : defaultId;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
