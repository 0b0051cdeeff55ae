namespace Playground.Protocol
{
    /// <summary>
    /// One chat message as the SDK hands it on. Time and Expires are server times in ms.
    /// </summary>
    public class ChatMsg
    {
        public ChatPlayer Player { get; set; }
        public string Text { get; set; }
        public byte[] Data { get; set; }
        public ulong Time { get; set; }
        public ulong Expires { get; set; }
        /// <summary>
        /// True for the local copy of a private message this client sent.
        /// </summary>
        public bool IsEcho { get; set; }
    }
}
