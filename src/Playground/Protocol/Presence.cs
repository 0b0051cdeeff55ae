using Playground.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of presence protocol. It owns CommType range 901-1000, in which the
    /// server sends nothing yet, so it handles no frame.
    /// </summary>
    public class Presence : IProtocol, IManagerDelegate
    {
        public Presence(Manager mgr)
        {
            mgr.Register(this);
        }

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            return false;
        }

        public void OnError(int type, object cb, Error err)
        {
        }
    }
}
