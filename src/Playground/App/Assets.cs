using System.Collections.Generic;
using UnityEngine;

namespace Playground.App
{
    /// <summary>
    /// The CMS package cache: a package is a set of named assets (bytes) fetched from the server.
    /// Load always asks the server, so a Load made when Manager.OnAssetUpdate reports a changed
    /// package gets the new content; the Load*Raw calls read the last copy loaded.
    /// </summary>
    public static class Assets
    {
        private static Dictionary<string, Dictionary<string, byte[]>> mPackages = new Dictionary<string, Dictionary<string, byte[]>>();

        public static bool isInited { get; private set; }

        /// <summary>
        /// Called at each login; packages cached before it may have changed while offline, so
        /// they are dropped.
        /// </summary>
        public static void Init(ReqDel del)
        {
            mPackages.Clear();
            isInited = true;
            if (del != null)
                del(Error.NONE);
        }

        public static void Release()
        {
            mPackages.Clear();
            isInited = false;
        }

        public static void Load(string package, ReqDel del)
        {
            Manager.Instance.ProtoAssets.RequestPackage(package, (name, assets, err) =>
            {
                if (err == Error.NONE)
                    mPackages[package] = assets != null ? assets : new Dictionary<string, byte[]>();
                if (del != null)
                    del(err);
            });
        }

        /// <summary>
        /// The asset's bytes from the loaded package, or null when the package or asset is not
        /// loaded.
        /// </summary>
        public static byte[] LoadStreamRaw(string package, string asset)
        {
            Dictionary<string, byte[]> assets;
            byte[] data = null;
            if (mPackages.TryGetValue(package, out assets))
                assets.TryGetValue(asset, out data);
            return data;
        }

        /// <summary>
        /// As LoadStreamRaw; with warnIfMissing a missing package or asset is logged.
        /// </summary>
        public static byte[] LoadBytesRaw(string package, string asset, bool warnIfMissing)
        {
            byte[] data = LoadStreamRaw(package, asset);
            if (data == null && warnIfMissing)
                Debug.LogWarning("[Playground] Asset " + package + "/" + asset + " is not loaded.");
            return data;
        }
    }
}
