// Stand-in for Unity IAP's billing service (UnityEngine.Purchasing.UnityPurchasing): it answers unpaid unless a test approves a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static bool _approveNextPurchase;
        private static int _orderCount;
        // Receipts of owned (non-consumable and subscription) products by their id in the store.
        private static readonly Dictionary<string, string> _ownedReceipts = new Dictionary<string, string>();
        private static Product _pendingPurchase;
        private static PurchasingFrameRunner _runner;

        // Builds the store's products and answers the listener one frame later, as a store does.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");
            if (builder == null)
                throw new ArgumentNullException("builder");

            List<Product> products = new List<Product>(builder.products.Count);
            foreach (ProductDefinition definition in builder.products)
            {
                // Every product is available and priced by MetadataFor, not by a store: 0.99 USD,
                // or 2.99 USD for a subscription.
                Product product = new Product(definition, MetadataFor(definition), true);
                string receipt;
                if (_ownedReceipts.TryGetValue(definition.storeSpecificId, out receipt))
                    product.receipt = receipt;
                products.Add(product);
            }
            StoreController store = new StoreController(listener, builder.storeName, new ProductCollection(products.ToArray()));

            NextFrame(() => {
                if (products.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }

        // Test control: the next purchase goes through (the product gets a receipt and ProcessPurchase is called).
        public static void ApproveNextPurchaseForTest()
        {
            _approveNextPurchase = true;
        }

        // Test control: forgets approvals and owned products, and stops answers still pending.
        public static void ResetForTest()
        {
            _approveNextPurchase = false;
            _pendingPurchase = null;
            _orderCount = 0;
            _ownedReceipts.Clear();
            if (_runner != null)
                _runner.StopAllCoroutines();
        }

        internal static bool TakeApproval()
        {
            bool approved = _approveNextPurchase;
            _approveNextPurchase = false;
            return approved;
        }

        // A Google Play style receipt: the purchase data travels as JSON text inside the payload.
        internal static string MakeReceipt(string storeName, Product product)
        {
            _orderCount++;
            string token = Guid.NewGuid().ToString("N");
            JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            JsonObject purchase = new JsonObject {
                ["orderId"] = string.Format("GPA.0000-0000-0000-{0:D5}", _orderCount),
                ["productId"] = product.definition.storeSpecificId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseState"] = 0,
                ["purchaseToken"] = token,
                ["autoRenewing"] = product.definition.type == ProductType.Subscription,
            };
            JsonObject payload = new JsonObject {
                ["json"] = purchase.ToJsonString(options),
                ["signature"] = string.Empty,
            };
            JsonObject receipt = new JsonObject {
                ["Store"] = storeName,
                ["TransactionID"] = token,
                ["Payload"] = payload.ToJsonString(options),
            };
            string text = receipt.ToJsonString(options);
            if (product.definition.type != ProductType.Consumable)
                _ownedReceipts[product.definition.storeSpecificId] = text;
            return text;
        }

        internal static void NextFrame(Action action)
        {
            if (_runner == null)
            {
                GameObject host = new GameObject("UnityPurchasing (stand-in)");
                UnityEngine.Object.DontDestroyOnLoad(host);
                _runner = host.AddComponent<PurchasingFrameRunner>();
            }
            _runner.StartCoroutine(AfterFrame(action));
        }

        private static IEnumerator AfterFrame(Action action)
        {
            yield return null;
            action();
        }

        private static ProductMetadata MetadataFor(ProductDefinition definition)
        {
            string name = definition.id.Substring(definition.id.LastIndexOf('.') + 1).Replace('_', ' ');
            string title = name.Length > 0 ? char.ToUpperInvariant(name[0]) + name.Substring(1) : definition.id;
            string price = definition.type == ProductType.Subscription ? "2.99" : "0.99";
            return new ProductMetadata(title, title + " (" + definition.id + ")", price + " USD", "USD");
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            private readonly string _storeName;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, string storeName, ProductCollection products)
            {
                _listener = listener;
                _storeName = storeName;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogError("UnityPurchasing: InitiatePurchase: no product given");
                    return;
                }
                if (products.WithID(product.definition.id) != product || !product.availableToPurchase)
                {
                    NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                // A pending answer is lost when the engine destroyed its runner.
                if (_pendingPurchase != null && _runner != null)
                {
                    NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }

                _pendingPurchase = product;
                // Without a test's approval every purchase is declined, and no store dialog is
                // shown, unlike Unity IAP.
                bool approved = TakeApproval();
                NextFrame(() => {
                    _pendingPurchase = null;
                    if (approved)
                    {
                        product.receipt = MakeReceipt(_storeName, product);
                        // The returned result is ignored, so a Pending purchase is never delivered
                        // again, unlike Unity IAP, which repeats pending purchases at the next
                        // initialization.
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }

            // The store here is Google Play: it has none of the store extensions the callers ask for (IAppleExtensions).
            public T GetExtension<T>() where T : class
            {
                // Every extension asked for gives null here, even Google Play's own, which Unity
                // IAP provides on that store.
                return null;
            }
        }
    }

    // Hidden host of the stand-in's delayed answers (coroutines run by the engine's frame loop).
    internal class PurchasingFrameRunner : MonoBehaviour
    {
    }
}
