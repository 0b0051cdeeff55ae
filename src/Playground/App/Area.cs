using System.Collections.Generic;
using System.Collections.Specialized;

namespace Playground.App
{
    /// <summary>
    /// An area the server keeps the local player in: its props and the entities on each layer,
    /// kept up to date from the area pushes that Manager forwards. One instance per area name.
    /// </summary>
    public class Area
    {
        private static Dictionary<string, Area> mInstances = new Dictionary<string, Area>();

        private HybridDictionary mProps;
        private Dictionary<int, Dictionary<long, AreaEntity>> mLayers = new Dictionary<int, Dictionary<long, AreaEntity>>();

        private Area(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Returns the named area, made on first use.
        /// </summary>
        public static Area Instance(string name)
        {
            Area area;
            if (!mInstances.TryGetValue(name, out area))
            {
                area = new Area(name);
                mInstances[name] = area;
            }
            return area;
        }

        public static void RemoveInstance(string name)
        {
            mInstances.Remove(name);
        }

        public static void Release()
        {
            mInstances = new Dictionary<string, Area>();
        }

        public object Property(string key)
        {
            return mProps != null ? mProps[key] : null;
        }

        /// <summary>
        /// The entities on a layer by key; empty when the layer has none.
        /// </summary>
        public Dictionary<long, AreaEntity> Entities(int layer)
        {
            Dictionary<long, AreaEntity> entities;
            if (!mLayers.TryGetValue(layer, out entities))
            {
                entities = new Dictionary<long, AreaEntity>();
                mLayers[layer] = entities;
            }
            return entities;
        }

        public void OnUpdate(PayloadArea data)
        {
            if (data != null && data.Props != null)
            {
                if (mProps == null)
                    mProps = new HybridDictionary();
                mProps = Utils.Convert.ProcessPropsMap(mProps, Utils.Convert.ToProps(data.Props));
            }
        }

        public void OnDispatch(string type, byte[] data)
        {
            // No area listeners exist in this game; a dispatch changes no area state.
        }

        public void OnEntityEnter(int layer, AreaEntity entity)
        {
            Entities(layer)[entity.Key] = entity;
        }

        public void OnEntityExit(int layer, AreaEntity entity)
        {
            Entities(layer).Remove(entity.Key);
        }

        public void OnEntityMove(int layer, byte[] srcLoc, AreaEntity entity)
        {
            // The entity carries its new location; the source location is not kept.
            Entities(layer)[entity.Key] = entity;
        }

        public void OnEntityUpdate(int layer, AreaEntity entity)
        {
            Entities(layer)[entity.Key] = entity;
        }

        public void OnDestroy()
        {
            RemoveInstance(Name);
        }
    }
}
