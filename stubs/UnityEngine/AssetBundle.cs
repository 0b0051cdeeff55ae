// Stand-in for the Unity engine (UnityEngine): asset bundles. A bundle holds named assets; no bundle can be had
// here (there is no download host and no bundle file), so none is ever made.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        private AssetBundle() { }

        public Object LoadAsset(string name) { return LoadAsset<Object>(name); }

        public T LoadAsset<T>(string name) where T : Object
        {
            Object asset;
            return m_Assets.TryGetValue(name, out asset) ? asset as T : null;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets<Object>(); }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object asset in m_Assets.Values)
            {
                if (asset is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_Assets.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            m_Assets.Clear();
            DestroyImmediate(this);
        }
    }
}
