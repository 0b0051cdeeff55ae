namespace Playground.App
{
    /// <summary>
    /// The local player's presence; made at each login over the presence protocol.
    /// </summary>
    public class Presence
    {
        public Presence(Protocol.Presence proto)
        {
            Proto = proto;
        }

        public Protocol.Presence Proto { get; private set; }
    }
}
