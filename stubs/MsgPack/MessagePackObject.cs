// Stand-in for MsgPack-CLI (MsgPack.MessagePackObject): one MessagePack value (nil, bool, integer, float, raw, array or map).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MsgPack
{
    public struct MessagePackObject : IEquatable<MessagePackObject>
    {
        // null (nil), bool, long, ulong (only above long.MaxValue), float, double, string, byte[],
        // IList<MessagePackObject> or MessagePackObjectDictionary
        private readonly object m_Value;

        public static readonly MessagePackObject Nil = default(MessagePackObject);

        public MessagePackObject(IList<MessagePackObject> value) { m_Value = value; }
        public MessagePackObject(MessagePackObjectDictionary value) { m_Value = value; }
        public MessagePackObject(bool value) { m_Value = value; }
        /// <summary>
        /// Each integer that fits in a long is stored as a long here, so ToObject gives a long even
        /// for an int, uint or byte. MsgPack-CLI keeps the width it was given and gives that type
        /// back.
        /// </summary>
        public MessagePackObject(int value) { m_Value = (long)value; }
        public MessagePackObject(uint value) { m_Value = (long)value; }
        public MessagePackObject(long value) { m_Value = value; }
        public MessagePackObject(ulong value) { m_Value = value > long.MaxValue ? (object)value : (long)value; }
        public MessagePackObject(float value) { m_Value = value; }
        public MessagePackObject(double value) { m_Value = value; }
        public MessagePackObject(string value) { m_Value = value; }
        public MessagePackObject(byte[] value) { m_Value = value; }

        public static implicit operator MessagePackObject(bool value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(byte value) { return new MessagePackObject((long)value); }
        public static implicit operator MessagePackObject(sbyte value) { return new MessagePackObject((long)value); }
        public static implicit operator MessagePackObject(short value) { return new MessagePackObject((long)value); }
        public static implicit operator MessagePackObject(ushort value) { return new MessagePackObject((long)value); }
        public static implicit operator MessagePackObject(int value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(uint value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(long value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(ulong value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(float value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(double value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(string value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(byte[] value) { return new MessagePackObject(value); }
        public static implicit operator MessagePackObject(MessagePackObject[] value) { return new MessagePackObject(value); }

        public static bool operator ==(MessagePackObject left, MessagePackObject right) { return left.Equals(right); }
        public static bool operator !=(MessagePackObject left, MessagePackObject right) { return !left.Equals(right); }

        /// <summary>The value for a plain .NET value: null, a primitive, string, byte[], MessagePackObject, its list or dictionary.</summary>
        public static MessagePackObject FromObject(object obj)
        {
            switch (obj)
            {
                case null: return Nil;
                case MessagePackObject mpo: return mpo;
                case MessagePackObjectDictionary dict: return new MessagePackObject(dict);
                case IList<MessagePackObject> list: return new MessagePackObject(list);
                case bool b: return b;
                case byte u8: return u8;
                case sbyte i8: return i8;
                case short i16: return i16;
                case ushort u16: return u16;
                case int i32: return i32;
                case uint u32: return u32;
                case long i64: return i64;
                case ulong u64: return u64;
                case float f: return f;
                case double d: return d;
                case string s: return s;
                case byte[] bytes: return bytes;
                default: throw new ArgumentException("Type " + obj.GetType() + " is not a MessagePack value.");
            }
        }

        public bool IsNil { get { return m_Value == null; } }
        public bool IsList { get { return m_Value is IList<MessagePackObject>; } }
        public bool IsDictionary { get { return m_Value is MessagePackObjectDictionary; } }
        public bool IsRaw { get { return m_Value is string || m_Value is byte[]; } }

        /// <summary>The underlying value: null, bool, long, ulong, float, double, string, byte[], IList or dictionary of MessagePackObject.</summary>
        public object ToObject() { return m_Value; }

        public bool AsBoolean()
        {
            if (m_Value is bool b)
            {
                return b;
            }
            throw Mismatch("bool");
        }

        public int AsInt32()
        {
            long value = AsInt64();
            if (value < int.MinValue || value > int.MaxValue)
            {
                throw new InvalidOperationException("Value " + value + " does not fit System.Int32.");
            }
            return (int)value;
        }

        public long AsInt64()
        {
            if (m_Value is long l)
            {
                return l;
            }
            if (m_Value is ulong)
            {
                throw new InvalidOperationException("Value " + m_Value + " does not fit System.Int64.");
            }
            throw Mismatch("long");
        }

        public float AsSingle()
        {
            switch (m_Value)
            {
                case float f: return f;
                case double d: return (float)d;
                case long l: return l;
                case ulong u: return u;
                default: throw Mismatch("float");
            }
        }

        public double AsDouble()
        {
            switch (m_Value)
            {
                case float f: return f;
                case double d: return d;
                case long l: return l;
                case ulong u: return u;
                default: throw Mismatch("double");
            }
        }

        /// <summary>A raw value as UTF-8 text; nil gives null.</summary>
        public string AsString()
        {
            switch (m_Value)
            {
                case null: return null;
                case string s: return s;
                case byte[] bytes: return new UTF8Encoding(false, true).GetString(bytes);
                default: throw Mismatch("string");
            }
        }

        /// <summary>A raw value as bytes (text as UTF-8); nil gives null.</summary>
        public byte[] AsBinary()
        {
            switch (m_Value)
            {
                case null: return null;
                case byte[] bytes: return bytes;
                case string s: return Encoding.UTF8.GetBytes(s);
                default: throw Mismatch("byte[]");
            }
        }

        /// <summary>The array; nil gives null.</summary>
        public IList<MessagePackObject> AsList()
        {
            if (m_Value == null || m_Value is IList<MessagePackObject>)
            {
                return (IList<MessagePackObject>)m_Value;
            }
            throw Mismatch("list");
        }

        /// <summary>The map; nil gives null.</summary>
        public MessagePackObjectDictionary AsDictionary()
        {
            if (m_Value == null || m_Value is MessagePackObjectDictionary)
            {
                return (MessagePackObjectDictionary)m_Value;
            }
            throw Mismatch("dictionary");
        }

        private InvalidOperationException Mismatch(string wanted)
        {
            return new InvalidOperationException("Do not convert " + (m_Value == null ? "nil" : m_Value.GetType().Name) + " MessagePackObject to " + wanted + ".");
        }

        // Integers equal integers and floats equal floats by value; everything else by kind and content.
        public bool Equals(MessagePackObject other)
        {
            object a = m_Value;
            object b = other.m_Value;
            if (a == null || b == null)
            {
                return a == b;
            }
            if ((a is float || a is double) && (b is float || b is double))
            {
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            }
            if (a is byte[] ba && b is byte[] bb)
            {
                return ((ReadOnlySpan<byte>)ba).SequenceEqual(bb);
            }
            if (a is IList<MessagePackObject> la && b is IList<MessagePackObject> lb)
            {
                if (la.Count != lb.Count)
                {
                    return false;
                }
                for (int i = 0; i < la.Count; i++)
                {
                    if (!la[i].Equals(lb[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            if (a is MessagePackObjectDictionary da && b is MessagePackObjectDictionary db)
            {
                if (da.Count != db.Count)
                {
                    return false;
                }
                foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in da)
                {
                    MessagePackObject value;
                    if (!db.TryGetValue(pair.Key, out value) || !value.Equals(pair.Value))
                    {
                        return false;
                    }
                }
                return true;
            }
            return a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            return obj is MessagePackObject other && Equals(other);
        }

        public override int GetHashCode()
        {
            switch (m_Value)
            {
                case null: return 0;
                case float f: return ((double)f).GetHashCode();
                case byte[] bytes:
                {
                    HashCode hash = new HashCode();
                    hash.AddBytes(bytes);
                    return hash.ToHashCode();
                }
                case IList<MessagePackObject> list:
                {
                    HashCode hash = new HashCode();
                    foreach (MessagePackObject item in list)
                    {
                        hash.Add(item);
                    }
                    return hash.ToHashCode();
                }
                case MessagePackObjectDictionary dict:
                {
                    int hash = dict.Count;
                    foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in dict)
                    {
                        hash ^= HashCode.Combine(pair.Key, pair.Value);
                    }
                    return hash;
                }
                default: return m_Value.GetHashCode();
            }
        }

        /// <summary>JSON-like text; a top-level string is given as it is.</summary>
        public override string ToString()
        {
            if (m_Value is string s)
            {
                return s;
            }
            StringBuilder text = new StringBuilder();
            AppendJson(text);
            return text.ToString();
        }

        internal void AppendJson(StringBuilder text)
        {
            switch (m_Value)
            {
                case null:
                    text.Append("null");
                    break;
                case bool b:
                    text.Append(b ? "true" : "false");
                    break;
                case string s:
                    AppendQuoted(text, s);
                    break;
                case byte[] bytes:
                    text.Append('"').Append(Convert.ToHexString(bytes)).Append('"');
                    break;
                case IList<MessagePackObject> list:
                    text.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        text.Append(i == 0 ? " " : ", ");
                        list[i].AppendJson(text);
                    }
                    text.Append(list.Count == 0 ? "]" : " ]");
                    break;
                case MessagePackObjectDictionary dict:
                    text.Append('{');
                    bool first = true;
                    foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in dict)
                    {
                        text.Append(first ? " " : ", ");
                        first = false;
                        pair.Key.AppendJson(text);
                        text.Append(" : ");
                        pair.Value.AppendJson(text);
                    }
                    text.Append(first ? "}" : " }");
                    break;
                default:
                    text.Append(((IFormattable)m_Value).ToString(null, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private static void AppendQuoted(StringBuilder text, string s)
        {
            text.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': text.Append("\\\""); break;
                    case '\\': text.Append("\\\\"); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            text.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            text.Append(c);
                        }
                        break;
                }
            }
            text.Append('"');
        }
    }
}
