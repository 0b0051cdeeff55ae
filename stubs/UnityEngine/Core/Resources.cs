// Stand-in for the Unity engine (UnityEngine): loads from the Resources folder beside the app (the game's src/Resources,
// copied to the output). A text file of any extension loads as a TextAsset; a ScriptableObject type loads from a
// JSON file of its public fields. Art and prefabs are not there and load as null, as Unity gives for a missing resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Called for a path with no file, by path: makes the prefab a Unity Resources folder would hold
        /// (the start, a test). A prefab made inactive stays out of the scene's lookups; its clones take its state.</summary>
        public static readonly Dictionary<string, Func<Object>> PrefabBuilders = new Dictionary<string, Func<Object>>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(Root, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    T asset = (T)LoadFile(file, typeof(T));
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>Assets are read afresh on each load; there is nothing to unload.</summary>
        public static void UnloadAsset(Object assetToUnload) { }

        private static Object Load(string path, Type type)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Root, path));
            Func<Object> builder;
            if (!Directory.Exists(folder))
            {
                return PrefabBuilders.TryGetValue(path, out builder) ? builder() : null;
            }
            string name = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(folder))
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                {
                    Object asset = LoadFile(file, type);
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
            return PrefabBuilders.TryGetValue(path, out builder) ? builder() : null;
        }

        private static Object LoadFile(string file, Type type)
        {
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, s_Json);
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            if (asset != null)
            {
                asset.name = Path.GetFileNameWithoutExtension(file);
            }
            return asset;
        }
    }
}
