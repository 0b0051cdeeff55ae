namespace Playground.Protocol
{
    /// <summary>
    /// What the chat protocol raises. type is a ChatEvent value, as an int.
    /// </summary>
    public interface IChatDelegate
    {
        void OnChatConnected();
        void OnChatDisconnected(Error error);
        void OnChatError(Error error);
        /// <summary>
        /// src is the channel or room name, or the sender's name for a private message.
        /// </summary>
        void OnChatMessage(int type, object src, ChatMsg msg);
        void OnChatEvent(int type, string src, long pKey, string name);
    }
}
