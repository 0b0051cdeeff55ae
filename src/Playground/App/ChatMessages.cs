using Playground.Protocol;

namespace Playground.App
{
    /// <summary>
    /// Chat message kinds as Chat.OnChatMessage receives them: the protocol raises the numbers of
    /// its ChatEvent, so these take the same numbers.
    /// </summary>
    public enum ChatMessages
    {
        PRIVATE = (int)ChatEvent.PRIVATE_MESSAGE,
        CHANNEL = (int)ChatEvent.CHANNEL_MESSAGE,
        ROOM = (int)ChatEvent.ROOM_MESSAGE
    }
}
