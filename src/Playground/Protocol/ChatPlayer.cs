/*
 * Holds one chat participant as a display name paired with a signed 64-bit key.
 */
namespace Playground.Protocol
{
    public class ChatPlayer
    {
        public ChatPlayer(string name, long key)
        {
            Name = name;
            Key = key;
        }

        public string Name { get; set; }
        public long Key { get; set; }
    }
}
