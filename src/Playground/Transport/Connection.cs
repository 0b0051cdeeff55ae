using Playground.Utils;

// ======================================================================= //
// Public classes.
// ======================================================================= //

namespace Playground.Transport
{
    /// <summary>
    /// Base class for transports. Listeners are IConnectionDelegate instances notified of open,
    /// close, data and error events.
    /// </summary>
    public abstract class Connection : Notifier<IConnectionDelegate>
    {
        public string Address { get; set; }
        public int Port { get; set; }

        public abstract void Open();
        /// <summary>
        /// The default implementation does nothing, so subclasses that support endpoints must
        /// override it.
        /// </summary>
        public virtual void Open(string endpoint)
        {
        }
        public abstract void Close();

        /// <summary>
        /// Sends a packed data include CommType and DataType.
        /// </summary>
        /// <param name="data"> Packed data includes CommType and DataType.</param>
        public abstract void Send(byte[] data, object args = null);
    }
}
