namespace Playground.Protocol
{
    /// <summary>
    /// Server pushes about the local player's mailbox.
    /// </summary>
    public interface IMailboxDelegate
    {
        void OnMailReceived(InfoMailHead header);
        void OnMailExpired(long mailKey);
        void OnMailDeleted(long mailKey);
    }
}
