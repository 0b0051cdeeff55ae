// Stand-in for Apache Thrift C# (Thrift.Protocol.TBinaryProtocol): the binary protocol, big-endian fixed-size numbers.
using System;
using System.Buffers.Binary;
using Thrift.Transport;

namespace Thrift.Protocol
{
    /// <summary>
    /// Apache Thrift's TBinaryProtocol also writes and reads message headers and has strict-read
    /// and strict-write options; this stub has neither and handles only structs, fields, containers
    /// and single values.
    /// </summary>
    public class TBinaryProtocol : TProtocol
    {
        private readonly byte[] m_Buffer = new byte[8];

        public TBinaryProtocol(TTransport trans) : base(trans) { }

        public override void WriteStructBegin(TStruct struc) { }
        public override void WriteStructEnd() { }

        public override void WriteFieldBegin(TField field)
        {
            WriteByte((sbyte)field.Type);
            WriteI16(field.ID);
        }

        public override void WriteFieldEnd() { }

        public override void WriteFieldStop()
        {
            WriteByte((sbyte)TType.Stop);
        }

        public override void WriteMapBegin(TMap map)
        {
            WriteByte((sbyte)map.KeyType);
            WriteByte((sbyte)map.ValueType);
            WriteI32(map.Count);
        }

        public override void WriteMapEnd() { }

        public override void WriteListBegin(TList list)
        {
            WriteByte((sbyte)list.ElementType);
            WriteI32(list.Count);
        }

        public override void WriteListEnd() { }

        public override void WriteSetBegin(TSet set)
        {
            WriteByte((sbyte)set.ElementType);
            WriteI32(set.Count);
        }

        public override void WriteSetEnd() { }

        public override void WriteBool(bool b)
        {
            WriteByte(b ? (sbyte)1 : (sbyte)0);
        }

        public override void WriteByte(sbyte b)
        {
            m_Buffer[0] = (byte)b;
            trans.Write(m_Buffer, 0, 1);
        }

        public override void WriteI16(short i16)
        {
            BinaryPrimitives.WriteInt16BigEndian(m_Buffer, i16);
            trans.Write(m_Buffer, 0, 2);
        }

        public override void WriteI32(int i32)
        {
            BinaryPrimitives.WriteInt32BigEndian(m_Buffer, i32);
            trans.Write(m_Buffer, 0, 4);
        }

        public override void WriteI64(long i64)
        {
            BinaryPrimitives.WriteInt64BigEndian(m_Buffer, i64);
            trans.Write(m_Buffer, 0, 8);
        }

        public override void WriteDouble(double d)
        {
            WriteI64(BitConverter.DoubleToInt64Bits(d));
        }

        public override void WriteBinary(byte[] b)
        {
            WriteI32(b.Length);
            trans.Write(b, 0, b.Length);
        }

        public override TStruct ReadStructBegin() { return new TStruct(); }
        public override void ReadStructEnd() { }

        public override TField ReadFieldBegin()
        {
            TType type = (TType)ReadByte();
            return new TField(string.Empty, type, type == TType.Stop ? (short)0 : ReadI16());
        }

        public override void ReadFieldEnd() { }

        public override TMap ReadMapBegin()
        {
            TType keyType = (TType)ReadByte();
            TType valueType = (TType)ReadByte();
            return new TMap(keyType, valueType, ReadI32());
        }

        public override void ReadMapEnd() { }

        public override TList ReadListBegin()
        {
            TType elementType = (TType)ReadByte();
            return new TList(elementType, ReadI32());
        }

        public override void ReadListEnd() { }

        public override TSet ReadSetBegin()
        {
            TType elementType = (TType)ReadByte();
            return new TSet(elementType, ReadI32());
        }

        public override void ReadSetEnd() { }

        public override bool ReadBool()
        {
            return ReadByte() == 1;
        }

        public override sbyte ReadByte()
        {
            trans.ReadAll(m_Buffer, 0, 1);
            return (sbyte)m_Buffer[0];
        }

        public override short ReadI16()
        {
            trans.ReadAll(m_Buffer, 0, 2);
            return BinaryPrimitives.ReadInt16BigEndian(m_Buffer);
        }

        public override int ReadI32()
        {
            trans.ReadAll(m_Buffer, 0, 4);
            return BinaryPrimitives.ReadInt32BigEndian(m_Buffer);
        }

        public override long ReadI64()
        {
            trans.ReadAll(m_Buffer, 0, 8);
            return BinaryPrimitives.ReadInt64BigEndian(m_Buffer);
        }

        public override double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble(ReadI64());
        }

        public override byte[] ReadBinary()
        {
            int size = ReadI32();
            if (size < 0)
            {
                throw new TProtocolException("Negative length " + size + ".");
            }
            byte[] buf = new byte[size];
            trans.ReadAll(buf, 0, size);
            return buf;
        }
    }
}
