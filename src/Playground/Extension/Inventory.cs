using System;
using System.Collections.Generic;
using UnityEngine;

using MsgPack;

using Category = Playground.App.Category;
using MM = Playground.App.Manager;
using Assets = Playground.App.Assets;

namespace Playground.Extension
{
    /// <summary>
    /// This class allows you to query about a user's inventory data.
    /// Basically you can check if you have any kind of item, plus how many of it,
    /// along with some additional information about the item, such as autorecharging
    /// items that increment at a set interval.
    /// 
    /// To get the latest data on a user's inventory after some sort of update, you'll need
    /// to call GetCount() again.
    /// 
    /// In order for Inventory to download tuning data properly, you must define the
    /// package where inventory items exists.  You do so by setting two public static fields
    /// called sPackageName and sAssetName.  It should actually be an Application package since
    /// the client doesn't download private packages.  Since this class resides in the client
    /// voodoo, it must be able to read the package.  The important information about a Inventory
    /// package is the following:
    /// 
    ///		category: application
    ///		type: tuning
    /// 
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// Set once the tuning package has loaded. Until then GetCount returns its default value.
        /// </summary>
        public static bool hasData { get; private set; }

        public static string sPackageName = "inventory";

        public static string sAssetName = "items";

        public static string PremiumCurrencyName
        {
            get { return premium_currency; }
            set { premium_currency = value; }
        }

        public static string premium_currency = "premium_currency";

        public static string PackageName
        {
            get { return sPackageName; }
            set { sPackageName = value; }
        }

        public static string AssetName
        {
            get { return sAssetName; }
            set { sAssetName = value; }
        }

        public delegate void InventoryInited(Error err);

        /// <summary>
        /// Only the first call subscribes and downloads, until that load fails. The callback hears
        /// the load's result.
        /// </summary>
        public static void Init(InventoryInited callback = null)
        {
            if (!inited)
            {
                inited = true;

                MM.OnAssetUpdate += HandlePackageUpdated;
                DownloadPackage(callback);
            }
        }


        /// <summary>
        /// Unsubscribes and clears everything, so Init can run again from scratch.
        /// </summary>
        public static void Destroy()
        {
            MM.OnAssetUpdate -= HandlePackageUpdated;
            hasData = false;
            items.Clear();
            inited = false;
        }

        public struct ItemTuning
        {
            public float rechargeRate;
            public long min;
            public long max;
            public long rechargeMax;
        };

        //  This is is just a prefix for NVM to organize properties
        private static string prefix = "inv_";

        //  This property is on the user's NVM database and it's used to keep track of when the
        //  item's recharge magic number last calculated.
        private static string psLastUpdated = "_lu";

        //  This property is on NVM database and it's used to keep track of how much the capacity
        //  of the item has been upgraded from its tuned value.
        private static string psUpgradeMax = "_um";

        //  This property is on the user's NVM database and it's used to keep track of how much the
        //  max recharge magic number has been upgraded from its tuned value.
        private static string psRechargeUpgrade = "_ru";

        private static bool inited = false;

        private static Dictionary<string, ItemTuning> items = new Dictionary<string, ItemTuning>();

        /// A few helper methods

        /// <summary>
        /// Checks to see if this user has expendables left.  You can also
        /// specify a default value if you don't want to use 0.
        /// 
        /// This method most likely requires the account to be logged in, such
        /// as after the account has been assigned.
        /// 
        /// If the item recharges, the recharge value will be calculated
        /// according to the tuning information.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="defaultValue">Default value.</param>
        public static long GetCount(string itemId, long defaultValue = 0)
        {
            if (!inited)
            {
                Debug.LogWarning("Attempting to Get Inventory without running Init. " + itemId);
                return defaultValue;
            }
            else if (!hasData)
            {
                Debug.LogWarning("Attempting to Get Inventory without having tuning data. " + itemId);
                return defaultValue;
            }
            else if (!MM.IsOnline || MM.LocalPlayer == null)
            {
                Debug.LogWarning("Attempting to access inventory (" + itemId + ") without having a connection to Playground.");
                return defaultValue;
            }

            if (premium_currency == itemId)
            {
                return MM.LocalPlayer.Meta;
            }


            // Start with base value.  Since this doesn't really save anywhere,
            // you don't have to worry about using 0, if you really want to use
            // the default, which is the tuning for this item.
            string dataKey = prefix + itemId;
            // The stored count is the value as of the last update time. Recharges earned since
            // then are added below at read time and are not written back.
            long quantity = MM.LocalPlayer.Property<long>(dataKey, defaultValue);


            if (Recharges(itemId))
            {
                ItemTuning data = items[itemId];

                var utc_now = MM.ServerNowUtc;
                // If no last-update time is stored, it defaults to now, which gives zero
                // recharges.
                var last_update = MM.LocalPlayer.Property<long>(dataKey + psLastUpdated, utc_now);

                // Invalidate any remainder
                long recharges = (long)(Math.Floor((utc_now - last_update) / data.rechargeRate));

                int rechargeMax = GetRechargeMax(itemId);

                // Only boost if the max is greater than 0
                if (rechargeMax > 0 && recharges > 0)
                {
                    quantity = Math.Max(quantity, Math.Min(quantity + recharges, rechargeMax));
                }

                // The minimum and maximum are applied after the recharge, so they win over it. A
                // zero in tuning turns either bound off.
                if (data.min > 0)
                {
                    quantity = Math.Max(quantity, data.min);
                }

                if (data.max > 0)
                {
                    quantity = Math.Min(quantity, GetMaxCapacity(itemId));
                }
            }

            return quantity;
        }


        /// <summary>
        /// Checks to see if this item recharges over time.
        /// </summary>
        public static bool Recharges(string itemId)
        {
            return items.ContainsKey(itemId) ? items[itemId].rechargeRate > 0 : false;
        }


        /// <returns>The max capacity.</returns>
        public static int GetMaxCapacity(string itemId)
        {
            // Obtain base capacity for this item
            return items.ContainsKey(itemId)
                ? (int)(items[itemId].max + MM.LocalPlayer.Property<long>(prefix + itemId + psUpgradeMax, 0))
                : -1;
        }


        /// <summary>
        /// Gets how many you're allowed to recharge.  For some items, you upgrade just to
        /// increase the recharge max (such as how many Lucky Coins you can recharge at once),
        /// rather than making it so you're able to hold more coins.
        /// </summary>
        public static int GetRechargeMax(string itemId)
        {
            // Same rule as GetMaxCapacity, but for the recharge ceiling.
            return items.ContainsKey(itemId)
                ? (int)(items[itemId].rechargeMax + MM.LocalPlayer.Property<long>(prefix + itemId + psRechargeUpgrade, 0))
                : -1;
        }


        /// <summary>
        /// Gets the date for last update.
        /// </summary>
        /// <returns>The last update.</returns>
        public static long GetLastUpdate(string itemId)
        {
            // Returns -1 when no time is stored, while GetCount treats the same missing value as
            // now.
            return MM.LocalPlayer.Property<long>(prefix + itemId + psLastUpdated, -1);
        }


        /// <summary>
        /// Gets the time in seconds for recharge.  It will return 0 if the item doesn't
        /// recharge.
        /// </summary>
        /// <returns>The recharge rate.</returns>
        public static float GetRechargeRate(string itemId)
        {
            return items.ContainsKey(itemId) ? items[itemId].rechargeRate : 0;
        }


        /// <summary>
        /// Calculates how many seconds away is the next recharge.
        /// </summary>
        public static int GetNextRecharge(string itemId)
        {
            // Seconds left in the current interval. Example: rate 60 with 130 seconds elapsed
            // gives 60 - 10 = 50.
            return Recharges(itemId) 
				? (int)Math.Round(GetRechargeRate(itemId) - (MM.ServerNowUtc - GetLastUpdate(itemId)) % GetRechargeRate(itemId))
                : 0;
        }


        /// <summary>
        /// Reloads tuning when the server reports this package changed. No callback is passed here.
        /// </summary>
        private static void HandlePackageUpdated(string packageName)
        {
            if (packageName == sPackageName)
            {
                DownloadPackage();
            }
        }

        private static void DownloadPackage(InventoryInited callback = null)
        {
            Assets.Load(sPackageName, (Error err) =>
            {
                if (err == Error.NONE)
                {
                    // hasData is set before deserializing. If deserialization throws, GetCount
                    // will treat the tuning as loaded anyway.
                    hasData = true;

                    items = (Dictionary<string, ItemTuning>)MM.Driver.Deserialize(
                        Category.APPLICATION,
                        "inventory",
                        Assets.LoadStreamRaw(sPackageName, sAssetName));

                    if (callback != null) callback(Error.NONE);
                }
                else
                {
                    Debug.LogWarning("[Playground] Unable to load inventory items tuning package: " + err);
                    // A failed first load leaves Init free to run again.
                    if (!hasData) Destroy();
                    if (callback != null) callback(err);
                }
            });
        }

        public static string RewardListToString(MessagePackObject rewards, bool collapse = true)
        {
            return RewardListToString(rewards.AsList(), collapse);
        }

        /// <summary>
        /// With collapse, entries that share an id are summed and shown as "count id"; without it,
        /// each entry is shown as "id count". Lines are joined by newlines, with none after the
        /// last.
        /// </summary>
        public static string RewardListToString(IList<MessagePackObject> rewards, bool collapse = true)
        {
            if (rewards.Count <= 0) return string.Empty;

            string display = string.Empty;

            // Collapse common rewards
            if (collapse)
            {
                Dictionary<string, int> commons = new Dictionary<string, int>();

                foreach (MessagePackObject reward in rewards)
                {
                    MessagePackObjectDictionary reward_dict = reward.AsDictionary();
                    string _id = reward_dict["id"].AsString();
                    int _count = reward_dict["count"].AsInt32();

                    if (commons.ContainsKey(_id))
                        commons[_id] += _count;
                    else
                        commons.Add(_id, _count);
                }

                int remain = commons.Count;

                foreach (KeyValuePair<string, int> _common in commons)
                {
                    display += _common.Value + " " + _common.Key;
                    if (--remain > 0) display += "\n";
                }
            }
            // Append all rewards
            else
            {
                int remain = rewards.Count;

                foreach (MessagePackObject reward in rewards)
                {
                    MessagePackObjectDictionary reward_dict = reward.AsDictionary();
                    display += reward_dict["id"].AsString() + " " + reward_dict["count"].AsInt32();
                    if (--remain > 0) display += "\n";
                }
            }

            return display;
        }

    } // END INVENTORY CLASS

}
