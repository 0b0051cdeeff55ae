/*
 * Three chat cache kinds, matching the private, channel and room message kinds.
 */
namespace Playground.App
{
    public enum ChatCacheType
    {
        Channel,
        Private,
        Room
    }
}
