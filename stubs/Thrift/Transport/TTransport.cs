// Stand-in for Apache Thrift C# (Thrift.Transport.TTransport): the synchronous byte transport protocols read and write.
using System.IO;

namespace Thrift.Transport
{
    public abstract class TTransport
    {
        public abstract bool IsOpen { get; }

        public abstract void Open();

        public abstract void Close();

        public abstract int Read(byte[] buf, int off, int len);

        /// <summary>Reads exactly len bytes, or fails at the end of the data.</summary>
        public int ReadAll(byte[] buf, int off, int len)
        {
            int got = 0;
            while (got < len)
            {
                int ret = Read(buf, off + got, len - got);
                if (ret <= 0)
                {
                    throw new EndOfStreamException("Cannot read " + len + " bytes: the data ends after " + got + ".");
                }
                got += ret;
            }
            return got;
        }

        public virtual void Write(byte[] buf)
        {
            Write(buf, 0, buf.Length);
        }

        public abstract void Write(byte[] buf, int off, int len);

        public virtual void Flush()
        {
        }
    }
}
