/*
 * Callbacks a chat listener implements: readiness, disconnects with whether a reconnect follows,
 * errors, private, channel and room messages, and players joining or leaving channels and rooms.
 */
using Playground.Protocol;

namespace Playground.App
{
    public interface IChatDelegate
    {
        void OnChatReady();

        void OnChatDisconnected(Error err, bool willReconnect);

        void OnChatError(Error err);

        void OnChatPrivateMessage(ChatMsg msg);

        void OnChatChannelMessage(string channel, ChatMsg msg);

        void OnChatRoomMessage(string room, ChatMsg msg);

        void OnChatChannelJoin(string channel, ChatPlayer player);

        void OnChatChannelLeave(string channel, ChatPlayer player);

        void OnChatRoomJoin(string room, ChatPlayer player);

        void OnChatRoomLeave(string room, ChatPlayer player);
    }
}
