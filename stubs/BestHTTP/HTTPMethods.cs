// Stand-in for BestHTTP (BestHTTP.HTTPMethods): the request methods the SDK uses.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post
    }
}
