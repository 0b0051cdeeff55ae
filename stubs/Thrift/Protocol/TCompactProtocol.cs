// Stand-in for Apache Thrift C# (Thrift.Protocol.TCompactProtocol): the compact protocol (zigzag varints, field-id deltas,
// bools packed into field headers, little-endian doubles, packed list/set/map headers).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using Thrift.Transport;

namespace Thrift.Protocol
{
    /// <summary>
    /// Apache Thrift's TCompactProtocol also writes and reads message headers with a protocol id
    /// and version; this stub has no message methods and handles only structs, fields, containers
    /// and single values.
    /// </summary>
    public class TCompactProtocol : TProtocol
    {
        // compact type codes
        private const byte k_Stop = 0x00;
        private const byte k_BooleanTrue = 0x01;
        private const byte k_BooleanFalse = 0x02;
        private const byte k_Byte = 0x03;
        private const byte k_I16 = 0x04;
        private const byte k_I32 = 0x05;
        private const byte k_I64 = 0x06;
        private const byte k_Double = 0x07;
        private const byte k_Binary = 0x08;
        private const byte k_List = 0x09;
        private const byte k_Set = 0x0A;
        private const byte k_Map = 0x0B;
        private const byte k_Struct = 0x0C;

        private readonly Stack<short> m_LastFields = new Stack<short>();
        private short m_LastFieldId;
        // a bool field whose header is written together with its value
        private TField? m_PendingBoolField;
        // the value of a bool field read from its header
        private bool? m_PendingBoolValue;
        private readonly byte[] m_Buffer = new byte[10];

        public TCompactProtocol(TTransport trans) : base(trans) { }

        private static byte CompactType(TType type)
        {
            switch (type)
            {
                case TType.Stop: return k_Stop;
                case TType.Bool: return k_BooleanTrue;
                case TType.Byte: return k_Byte;
                case TType.I16: return k_I16;
                case TType.I32: return k_I32;
                case TType.I64: return k_I64;
                case TType.Double: return k_Double;
                case TType.String: return k_Binary;
                case TType.List: return k_List;
                case TType.Set: return k_Set;
                case TType.Map: return k_Map;
                case TType.Struct: return k_Struct;
                default: throw new TProtocolException("Type " + type + " has no compact code.");
            }
        }

        private static TType ThriftType(byte compact)
        {
            switch (compact)
            {
                case k_Stop: return TType.Stop;
                case k_BooleanTrue:
                case k_BooleanFalse: return TType.Bool;
                case k_Byte: return TType.Byte;
                case k_I16: return TType.I16;
                case k_I32: return TType.I32;
                case k_I64: return TType.I64;
                case k_Double: return TType.Double;
                case k_Binary: return TType.String;
                case k_List: return TType.List;
                case k_Set: return TType.Set;
                case k_Map: return TType.Map;
                case k_Struct: return TType.Struct;
                default: throw new TProtocolException("Unknown compact type " + compact + ".");
            }
        }

        // Writing

        private void WriteRawByte(byte b)
        {
            m_Buffer[0] = b;
            trans.Write(m_Buffer, 0, 1);
        }

        private void WriteVarint(ulong n)
        {
            int i = 0;
            while (n >= 0x80)
            {
                m_Buffer[i++] = (byte)(n | 0x80);
                n >>= 7;
            }
            m_Buffer[i++] = (byte)n;
            trans.Write(m_Buffer, 0, i);
        }

        private static uint ZigZag32(int n) { return (uint)((n << 1) ^ (n >> 31)); }
        private static ulong ZigZag64(long n) { return (ulong)((n << 1) ^ (n >> 63)); }

        public override void WriteStructBegin(TStruct struc)
        {
            m_LastFields.Push(m_LastFieldId);
            m_LastFieldId = 0;
        }

        public override void WriteStructEnd()
        {
            m_LastFieldId = m_LastFields.Pop();
        }

        public override void WriteFieldBegin(TField field)
        {
            if (field.Type == TType.Bool)
            {
                m_PendingBoolField = field;
            }
            else
            {
                WriteFieldHeader(field, CompactType(field.Type));
            }
        }

        private void WriteFieldHeader(TField field, byte compactType)
        {
            int delta = field.ID - m_LastFieldId;
            if (delta > 0 && delta <= 15)
            {
                WriteRawByte((byte)((delta << 4) | compactType));
            }
            else
            {
                WriteRawByte(compactType);
                WriteI16(field.ID);
            }
            m_LastFieldId = field.ID;
        }

        public override void WriteFieldEnd() { }

        public override void WriteFieldStop()
        {
            WriteRawByte(k_Stop);
        }

        public override void WriteMapBegin(TMap map)
        {
            if (map.Count == 0)
            {
                WriteRawByte(0);
            }
            else
            {
                WriteVarint((uint)map.Count);
                WriteRawByte((byte)((CompactType(map.KeyType) << 4) | CompactType(map.ValueType)));
            }
        }

        public override void WriteMapEnd() { }

        private void WriteCollectionBegin(TType elementType, int count)
        {
            if (count <= 14)
            {
                WriteRawByte((byte)((count << 4) | CompactType(elementType)));
            }
            else
            {
                WriteRawByte((byte)(0xF0 | CompactType(elementType)));
                WriteVarint((uint)count);
            }
        }

        public override void WriteListBegin(TList list) { WriteCollectionBegin(list.ElementType, list.Count); }
        public override void WriteListEnd() { }
        public override void WriteSetBegin(TSet set) { WriteCollectionBegin(set.ElementType, set.Count); }
        public override void WriteSetEnd() { }

        public override void WriteBool(bool b)
        {
            byte value = b ? k_BooleanTrue : k_BooleanFalse;
            if (m_PendingBoolField.HasValue)
            {
                WriteFieldHeader(m_PendingBoolField.Value, value);
                m_PendingBoolField = null;
            }
            else
            {
                WriteRawByte(value);
            }
        }

        public override void WriteByte(sbyte b) { WriteRawByte((byte)b); }
        public override void WriteI16(short i16) { WriteVarint(ZigZag32(i16)); }
        public override void WriteI32(int i32) { WriteVarint(ZigZag32(i32)); }
        public override void WriteI64(long i64) { WriteVarint(ZigZag64(i64)); }

        public override void WriteDouble(double d)
        {
            BinaryPrimitives.WriteInt64LittleEndian(m_Buffer, BitConverter.DoubleToInt64Bits(d));
            trans.Write(m_Buffer, 0, 8);
        }

        public override void WriteBinary(byte[] b)
        {
            WriteVarint((uint)b.Length);
            trans.Write(b, 0, b.Length);
        }

        // Reading

        private byte ReadRawByte()
        {
            trans.ReadAll(m_Buffer, 0, 1);
            return m_Buffer[0];
        }

        private ulong ReadVarint()
        {
            ulong result = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                byte b = ReadRawByte();
                result |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return result;
                }
            }
            throw new TProtocolException("Varint is too long.");
        }

        private static int UnZigZag32(uint n) { return (int)(n >> 1) ^ -(int)(n & 1); }
        private static long UnZigZag64(ulong n) { return (long)(n >> 1) ^ -(long)(n & 1); }

        public override TStruct ReadStructBegin()
        {
            m_LastFields.Push(m_LastFieldId);
            m_LastFieldId = 0;
            return new TStruct(string.Empty);
        }

        public override void ReadStructEnd()
        {
            m_LastFieldId = m_LastFields.Pop();
        }

        public override TField ReadFieldBegin()
        {
            byte header = ReadRawByte();
            byte compactType = (byte)(header & 0x0F);
            if (compactType == k_Stop)
            {
                return new TField(string.Empty, TType.Stop, 0);
            }
            int delta = header >> 4;
            short id = delta == 0 ? ReadI16() : (short)(m_LastFieldId + delta);
            TType type = ThriftType(compactType);
            if (type == TType.Bool)
            {
                m_PendingBoolValue = compactType == k_BooleanTrue;
            }
            m_LastFieldId = id;
            return new TField(string.Empty, type, id);
        }

        public override void ReadFieldEnd() { }

        public override TMap ReadMapBegin()
        {
            int count = ReadSize();
            byte types = count == 0 ? (byte)0 : ReadRawByte();
            return new TMap(ThriftType((byte)(types >> 4)), ThriftType((byte)(types & 0x0F)), count);
        }

        public override void ReadMapEnd() { }

        private int ReadSize()
        {
            ulong size = ReadVarint();
            if (size > int.MaxValue)
            {
                throw new TProtocolException("Size " + size + " is too large.");
            }
            return (int)size;
        }

        private void ReadCollectionBegin(out TType elementType, out int count)
        {
            byte header = ReadRawByte();
            count = header >> 4;
            if (count == 15)
            {
                count = ReadSize();
            }
            elementType = ThriftType((byte)(header & 0x0F));
        }

        public override TList ReadListBegin()
        {
            ReadCollectionBegin(out TType elementType, out int count);
            return new TList(elementType, count);
        }

        public override void ReadListEnd() { }

        public override TSet ReadSetBegin()
        {
            ReadCollectionBegin(out TType elementType, out int count);
            return new TSet(elementType, count);
        }

        public override void ReadSetEnd() { }

        public override bool ReadBool()
        {
            if (m_PendingBoolValue.HasValue)
            {
                bool value = m_PendingBoolValue.Value;
                m_PendingBoolValue = null;
                return value;
            }
            return ReadRawByte() == k_BooleanTrue;
        }

        public override sbyte ReadByte() { return (sbyte)ReadRawByte(); }
        public override short ReadI16() { return (short)UnZigZag32((uint)ReadVarint()); }
        public override int ReadI32() { return UnZigZag32((uint)ReadVarint()); }
        public override long ReadI64() { return UnZigZag64(ReadVarint()); }

        public override double ReadDouble()
        {
            trans.ReadAll(m_Buffer, 0, 8);
            return BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64LittleEndian(m_Buffer));
        }

        public override byte[] ReadBinary()
        {
            int size = ReadSize();
            byte[] buf = new byte[size];
            trans.ReadAll(buf, 0, size);
            return buf;
        }
    }
}
