using System.Collections.Generic;
using System.IO;
using MsgPack;
using Playground.App;
using Playground.Extension;

namespace Playground.Example
{
    /// <summary>
    /// The game's data driver: MsgPack bytes to MsgPack objects and back. Maps come out as
    /// MessagePackObjectDictionary (profiles, script payloads), other values as MessagePackObject,
    /// nil and missing data as null. The "inventory" asset becomes the Inventory item tuning.
    /// </summary>
    public class MsgPackHandler : IDataDriver
    {
        public object Deserialize(Category category, string type, byte[] data)
        {
            if (type == "inventory" && data != null)
                return ToItemTuning(Unpacking.UnpackObject(data).Value.AsDictionary());
            return Deserialize(data);
        }

        public T Deserialize<T>(Category category, string type, byte[] data)
        {
            return Cast<T>(Deserialize(category, type, data));
        }

        public T Deserialize<T>(byte[] data)
        {
            return Cast<T>(Deserialize(data));
        }

        public object Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            MessagePackObject obj = Unpacking.UnpackObject(data).Value;
            if (obj.IsNil)
                return null;
            if (obj.IsDictionary)
                return obj.AsDictionary();
            return obj;
        }

        /// <summary>
        /// Null gives no payload (null); anything else is packed as one MsgPack value.
        /// </summary>
        public byte[] Serialize<T>(T data)
        {
            if (data == null)
                return null;
            using (MemoryStream stream = new MemoryStream())
            {
                Packer.Create(stream).Pack(MessagePackObject.FromObject(data));
                return stream.ToArray();
            }
        }

        static T Cast<T>(object obj)
        {
            if (obj == null)
                return default(T);
            if (typeof(T) == typeof(MessagePackObject))
                return (T)(object)MessagePackObject.FromObject(obj);
            return (T)obj;
        }

        /// <summary>
        /// Inventory item tuning layout, a map by item id:
        /// { "&lt;itemId&gt;": { "rechargeRate": number (ms per unit), "min": int, "max": int,
        /// "rechargeMax": int } }; a missing key reads as 0 (off).
        /// </summary>
        static Dictionary<string, Inventory.ItemTuning> ToItemTuning(MessagePackObjectDictionary map)
        {
            Dictionary<string, Inventory.ItemTuning> items = new Dictionary<string, Inventory.ItemTuning>();
            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in map)
            {
                MessagePackObjectDictionary raw = pair.Value.AsDictionary();
                Inventory.ItemTuning item;
                item.rechargeRate = raw.ContainsKey("rechargeRate") ? raw["rechargeRate"].AsSingle() : 0f;
                item.min = raw.ContainsKey("min") ? raw["min"].AsInt64() : 0;
                item.max = raw.ContainsKey("max") ? raw["max"].AsInt64() : 0;
                item.rechargeMax = raw.ContainsKey("rechargeMax") ? raw["rechargeMax"].AsInt64() : 0;
                items[pair.Key.AsString()] = item;
            }
            return items;
        }
    }
}
