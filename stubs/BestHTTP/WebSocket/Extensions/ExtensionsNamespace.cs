// Stand-in for BestHTTP (namespace BestHTTP.WebSocket.Extensions): the code only imports the namespace, so it holds no API.
namespace BestHTTP.WebSocket.Extensions
{
    internal static class ExtensionsNamespace
    {
    }
}
