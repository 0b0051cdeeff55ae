using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using MsgPack;

namespace Playground.Utils
{
    /// <summary>
    /// Time, props and byte helpers. Multi-byte values are in the machine's byte order
    /// (BitConverter), the order TcpSocket writes its frame lengths in and reads them back with
    /// ToUInt16.
    /// </summary>
    public static class Convert
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC by the local clock.
        /// </summary>
        public static long NetTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// MsgPack props (a map) to a HybridDictionary of plain values: maps become nested
        /// HybridDictionary, arrays ArrayList, integers long (ulong above long.MaxValue), floats
        /// float or double, text string, binary byte[], and nil null.
        /// </summary>
        public static HybridDictionary ToProps(byte[] data)
        {
            MessagePackObject obj = Unpacking.UnpackObject(data).Value;
            return ToHybridDictionary(obj.AsDictionary());
        }

        /// <summary>
        /// Merges add into old and returns it: nested maps merge key by key, other values replace
        /// the old ones, and a null (nil) value removes the key.
        /// </summary>
        public static HybridDictionary ProcessPropsMap(HybridDictionary old, HybridDictionary add)
        {
            if (old == null)
                return add;
            if (add == null)
                return old;

            foreach (DictionaryEntry entry in add)
            {
                HybridDictionary oldMap = old[entry.Key] as HybridDictionary;
                HybridDictionary addMap = entry.Value as HybridDictionary;
                if (entry.Value == null)
                    old.Remove(entry.Key);
                else if (oldMap != null && addMap != null)
                    old[entry.Key] = ProcessPropsMap(oldMap, addMap);
                else
                    old[entry.Key] = entry.Value;
            }
            return old;
        }

        public static ushort ToUInt16(byte[] data, int offset)
        {
            return BitConverter.ToUInt16(data, offset);
        }

        public static ulong ToULong(byte[] data, int offset)
        {
            return BitConverter.ToUInt64(data, offset);
        }

        public static long ToLong(byte[] data, int offset)
        {
            return BitConverter.ToInt64(data, offset);
        }

        public static byte[] GetBytes(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(short value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(long value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(ulong value)
        {
            return BitConverter.GetBytes(value);
        }

        static HybridDictionary ToHybridDictionary(MessagePackObjectDictionary map)
        {
            HybridDictionary props = new HybridDictionary();
            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in map)
            {
                props[pair.Key.ToString()] = ToPlain(pair.Value);
            }
            return props;
        }

        static object ToPlain(MessagePackObject value)
        {
            if (value.IsDictionary)
                return ToHybridDictionary(value.AsDictionary());

            if (value.IsList)
            {
                ArrayList list = new ArrayList();
                foreach (MessagePackObject item in value.AsList())
                {
                    list.Add(ToPlain(item));
                }
                return list;
            }

            return value.ToObject();
        }
    }
}
