// Stand-in for Apache Thrift C# (Thrift.Transport.TMemoryBuffer), as patched for the SDK: a reader can start at an offset,
// Offset() tells where reading has got to, DeSerialize reads from a protocol at its current position.
using System.IO;
using Thrift.Protocol;

namespace Thrift.Transport
{
    public class TMemoryBuffer : TTransport
    {
        private readonly MemoryStream m_Stream;

        public TMemoryBuffer()
        {
            m_Stream = new MemoryStream();
        }

        public TMemoryBuffer(byte[] buf) : this(buf, 0)
        {
        }

        /// <summary>Reads buf starting at offset.</summary>
        public TMemoryBuffer(byte[] buf, int offset)
        {
            m_Stream = new MemoryStream(buf);
            m_Stream.Position = offset;
        }

        public override bool IsOpen { get { return true; } }

        public override void Open()
        {
        }

        public override void Close()
        {
        }

        public override int Read(byte[] buf, int off, int len)
        {
            return m_Stream.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            m_Stream.Write(buf, off, len);
        }

        /// <summary>The buffer's contents: for a write buffer, exactly the bytes written so far.</summary>
        public byte[] GetBuffer()
        {
            return m_Stream.ToArray();
        }

        /// <summary>The current read position in the buffer.</summary>
        public int Offset()
        {
            return (int)m_Stream.Position;
        }

        /// <summary>The struct's compact-protocol bytes.</summary>
        public static byte[] Serialize(TAbstractBase s)
        {
            TMemoryBuffer trans = new TMemoryBuffer();
            s.Write(new TCompactProtocol(trans));
            return trans.GetBuffer();
        }

        /// <summary>Reads one T from the protocol at its current position.</summary>
        public static T DeSerialize<T>(TProtocol proto) where T : TBase, new()
        {
            T t = new T();
            t.Read(proto);
            return t;
        }
    }
}
