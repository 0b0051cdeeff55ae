namespace Playground.Transport
{
    /// <summary>
    /// Listener of the transport manager (a protocol). Every frame and every failed request is
    /// offered to each listener, which handles only its own CommType range.
    /// </summary>
    public interface IManagerDelegate
    {
        /// <summary>
        /// data holds the frame; its Thrift body starts at offset. callbackArgs is what the
        /// request was sent with (null for pushes). Returns false for a type it does not handle.
        /// </summary>
        bool OnReceive(int type, byte[] data, int offset, object callbackArgs);

        /// <summary>
        /// The request of this type, sent with callbackArgs, failed (timeout, disconnect).
        /// </summary>
        void OnError(int type, object callbackArgs, Error err);
    }
}
