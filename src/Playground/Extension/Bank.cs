using System.Collections.Generic;
using MsgPack;

namespace Playground.Extension
{
    /// <summary>
    /// The in-app purchase catalogue: gems and shown price of each product, filled from the bank
    /// tuning by PurchaseManager.TuningUpdated. Bank tuning layout (the "pg_bank" asset of the
    /// "tuning" package), a map by product id (the store's sku id):
    /// { "&lt;productId&gt;": { "amount": int (gems), "price": "string" (price as shown) } }
    /// </summary>
    public static class Bank
    {
        private static Dictionary<string, int> sAmounts = new Dictionary<string, int>();
        private static Dictionary<string, string> sPrices = new Dictionary<string, string>();
        private static bool sInitialized;

        /// <summary>
        /// Replaces the catalogue; null (no bank tuning loaded) leaves the bank uninitialized.
        /// </summary>
        public static void Initialize(MessagePackObjectDictionary bankTuning)
        {
            sAmounts.Clear();
            sPrices.Clear();
            sInitialized = bankTuning != null;
            if (bankTuning == null)
                return;

            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in bankTuning)
            {
                MessagePackObjectDictionary product = pair.Value.AsDictionary();
                string id = pair.Key.AsString();
                sAmounts[id] = product.ContainsKey("amount") ? product["amount"].AsInt32() : 0;
                sPrices[id] = product.ContainsKey("price") ? product["price"].AsString() : string.Empty;
            }
        }

        public static bool IsInitialized()
        {
            return sInitialized;
        }

        /// <summary>
        /// Gems given by the product; 0 for an unknown product.
        /// </summary>
        public static int GetAmount(string productId)
        {
            int amount;
            return sAmounts.TryGetValue(productId, out amount) ? amount : 0;
        }

        /// <summary>
        /// The price text shown for the product; empty for an unknown product.
        /// </summary>
        public static string GetPriceString(string skuId)
        {
            string price;
            return sPrices.TryGetValue(skuId, out price) ? price : string.Empty;
        }
    }
}
