// Stand-in for Unity IAP (UnityEngine.Purchasing): the store. It answers unpaid: it sets up the products
// it is given, and refuses every purchase with PurchasingUnavailable. Like a real store it answers a frame
// later, not inside the call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                m_Products.Add(new Product(definition));
            }
        }

        public Product[] all { get { return m_Products.ToArray(); } }

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            return m_Products.Find(p => p.definition.id == id);
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// An empty product list still initializes here, whereas Unity IAP calls OnInitializeFailed
        /// with NoProductsAvailable when no product is available.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStoreController controller = new StandInStoreController(listener, new ProductCollection(builder.products));
            StoreCallbacks.Post(() => listener.OnInitialized(controller, controller));
        }

        private class StandInStoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_Listener;

            public StandInStoreController(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    StoreCallbacks.Post(() => m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                InitiatePurchase(product);
            }

            public void InitiatePurchase(Product product)
            {
                StoreCallbacks.Post(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
            }

            /// <summary>Nothing is kept pending here, so a confirmation has nothing to finish.</summary>
            public void ConfirmPendingPurchase(Product product)
            {
            }
        }

        /// <summary>Runs the store's answers on the main loop, one frame after they were asked for.</summary>
        private class StoreCallbacks : MonoBehaviour
        {
            private static StoreCallbacks s_Instance;
            private readonly Queue<Action> m_Pending = new Queue<Action>();

            public static void Post(Action answer)
            {
                if (s_Instance == null)
                {
                    GameObject go = new GameObject("UnityPurchasing");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<StoreCallbacks>();
                }
                s_Instance.m_Pending.Enqueue(answer);
            }

            private void Update()
            {
                for (int n = m_Pending.Count; n > 0; n--)
                {
                    m_Pending.Dequeue()();
                }
            }
        }
    }
}
