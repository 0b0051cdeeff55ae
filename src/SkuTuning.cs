/*
 * Parses one store item entry from a MessagePack dictionary into public fields, including an
 * optional sale block and an optional billboard block built as nested objects. Only currency_id
 * and currency_amount are required. Every other key is checked before it is read, so absent
 * strings stay null and absent blocks leave sale or billboard null.
 */
using System.Collections.Generic;
using MsgPack;

public class SkuTuning
{
    public string currencyId = null;
    public int currencyAmount = 0;

    public string name;
    public string description;

    public string icon;
    public string background;
    public string anim;

    public string titleColour;
    public string outlineColour;

    public Sale sale;
    public string promoInfo;

    public Billboard billboard;

    /// <summary>
    /// Starts empty and is filled by the constructor; it stays empty when neither purchase key is
    /// present.
    /// </summary>
    public List<string> purchaseIds = new List<string>();

    public SkuTuning(MessagePackObjectDictionary skuData)
    {
        // Purchase ids from the single purchase_id key come first, then each entry of a
        // purchase_ids list; a purchase_ids value that is not a list adds nothing.
        if (skuData.ContainsKey("purchase_id"))
        {
            MessagePackObject value = skuData["purchase_id"];
            purchaseIds.Add(value.AsString());
        }
        if (skuData.ContainsKey("purchase_ids"))
        {
            MessagePackObject value = skuData["purchase_ids"];
            if (value.IsList)
            {
                IList<MessagePackObject> list = value.AsList();
                for (int i = 0; i < list.Count; i++)
                {
                    purchaseIds.Add(list[i].AsString());
                }
            }
        }
        // These two keys are read without a presence check, so an entry missing either makes the
        // dictionary indexer throw and the object is never built.
        currencyId = skuData["currency_id"].AsString();
        currencyAmount = skuData["currency_amount"].AsInt32();

        if (skuData.ContainsKey("name"))
        {
            name = skuData["name"].AsString();
        }
        if (skuData.ContainsKey("description"))
        {
            description = skuData["description"].AsString();
        }

        if (skuData.ContainsKey("icon"))
        {
            icon = skuData["icon"].AsString();
        }
        if (skuData.ContainsKey("background"))
        {
            background = skuData["background"].AsString();
        }
        if (skuData.ContainsKey("promo"))
        {
            promoInfo = skuData["promo"].AsString();
        }
        if (skuData.ContainsKey("anim"))
        {
            anim = skuData["anim"].AsString();
        }

        if (skuData.ContainsKey("titleColour"))
        {
            titleColour = skuData["titleColour"].AsString();
        }
        if (skuData.ContainsKey("outlineColour"))
        {
            outlineColour = skuData["outlineColour"].AsString();
        }

        // The sale block is created only when the value is a dictionary. Inside it, every missing
        // field becomes an empty string rather than null, and quantities stay as strings.
        if (skuData.ContainsKey("sale"))
        {
            if (skuData["sale"].IsDictionary)
            {
                var saleData = skuData["sale"].AsDictionary();
                sale = new Sale();
                sale.saleLast = saleData.ContainsKey("sale_last") ? saleData["sale_last"].AsString() : string.Empty;
                sale.salePromotion = saleData.ContainsKey("sale_promo") ? saleData["sale_promo"].AsString() : string.Empty;
                sale.regularQuantity = saleData.ContainsKey("sale_regular_quantity") ? saleData["sale_regular_quantity"].AsString() : string.Empty;
                sale.newQuantity = saleData.ContainsKey("sale_new_quantity") ? saleData["sale_new_quantity"].AsString() : string.Empty;
                sale.item = saleData.ContainsKey("sale_item") ? saleData["sale_item"].AsString() : string.Empty;
            }

        }

        // As with sale, a billboard_data value that is not a dictionary leaves billboard null.
        if (skuData.ContainsKey("billboard_data"))
        {
            if (skuData["billboard_data"].IsDictionary)
            {
                var billboardData = skuData["billboard_data"].AsDictionary();
                billboard = new Billboard();
                billboard.image = billboardData.ContainsKey("image") ? billboardData["image"].AsString() : string.Empty;
                billboard.tokenCount = billboardData.ContainsKey("tokens_count") ? billboardData["tokens_count"].AsInt32() : 0;
                billboard.tokenText = billboardData.ContainsKey("tokens_text") ? billboardData["tokens_text"].AsString() : string.Empty;
                // Missing counts default differently: crateCount becomes 1 while tokenCount
                // becomes 0, and a missing end time becomes -1.
                billboard.crateCount = billboardData.ContainsKey("crates_count") ? billboardData["crates_count"].AsInt32() : 1;
                billboard.crateText = billboardData.ContainsKey("crates_text") ? billboardData["crates_text"].AsString() : string.Empty;
                billboard.crateSubtext = billboardData.ContainsKey("crates_subtext") ? billboardData["crates_subtext"].AsString() : string.Empty;
                billboard.promotedSurvivor = billboardData.ContainsKey("promoted_survivor") ? billboardData["promoted_survivor"].AsString() : string.Empty;
                billboard.time_ends_utc = billboardData.ContainsKey("time_ends_utc") ? billboardData["time_ends_utc"].AsInt64() : -1;
            }

        }
    }

    /// <summary>
    /// Sale text fields as sent by the server, each an empty string when its key was absent.
    /// </summary>
    public class Sale
    {
        public string saleLast;
        public string salePromotion;
        public string regularQuantity;
        public string newQuantity;
        public string item;
    }

    /// <summary>
    /// Billboard display data; time_ends_utc is the raw integer from the entry, or -1 when absent.
    /// </summary>
    public class Billboard
    {
        public string image;
        public int tokenCount;
        public string tokenText;
        public int crateCount;
        public string crateText;
        public string crateSubtext;
        public string promotedSurvivor;
        public long time_ends_utc;
    }
}
