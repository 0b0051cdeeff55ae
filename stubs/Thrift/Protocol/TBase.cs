// Stand-in for Apache Thrift C# (Thrift.Protocol.TAbstractBase, TBase): what generated structs implement.
namespace Thrift.Protocol
{
    public interface TAbstractBase
    {
        void Write(TProtocol oprot);
    }

    public interface TBase : TAbstractBase
    {
        void Read(TProtocol iprot);
    }
}
