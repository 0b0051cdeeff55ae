// Stand-in for MsgPack-CLI (namespace MsgPack.Serialization): the code only imports the namespace, so it holds no API.
namespace MsgPack.Serialization
{
    internal static class SerializationNamespace
    {
    }
}
