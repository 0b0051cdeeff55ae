/*
 * Callbacks for mail arriving, being removed by key, or changing.
 */
namespace Playground.App
{
    public interface IMailboxDelegate
    {
        void OnMailReceived(InfoMailHead mail);

        void OnMailRemoved(long mailKey);

        void OnMailUpdated();
    }
}
