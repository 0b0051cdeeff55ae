namespace Playground.Transport
{
    /// <summary>
    /// Listener of a Connection: open, close, error and received frames.
    /// </summary>
    public interface IConnectionDelegate
    {
        void OnOpened(Connection conn, Error err);
        void OnClosed(Connection conn, Error err);
        void OnError(Connection conn, Error err);
        void OnData(Connection conn, byte[] data, Error err);
    }
}
