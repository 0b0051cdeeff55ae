// Stand-in for Apache Thrift C# (Thrift.Protocol.TProtocolException): bytes that don't follow the protocol.
using System;

namespace Thrift.Protocol
{
    public class TProtocolException : Exception
    {
        public TProtocolException(string message) : base(message) { }
    }
}
