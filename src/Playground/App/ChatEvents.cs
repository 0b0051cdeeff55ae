using Playground.Protocol;

namespace Playground.App
{
    /// <summary>
    /// Chat join and leave events as Chat.OnChatEvent receives them: the protocol raises the
    /// numbers of its ChatEvent, so these take the same numbers.
    /// </summary>
    public enum ChatEvents
    {
        CHANNEL_JOIN = (int)ChatEvent.CHANNEL_JOIN,
        CHANNEL_LEAVE = (int)ChatEvent.CHANNEL_EXIT,
        ROOM_JOIN = (int)ChatEvent.ROOM_JOIN,
        ROOM_LEAVE = (int)ChatEvent.ROOM_EXIT
    }
}
