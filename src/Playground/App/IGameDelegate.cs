/*
 * Callbacks for game changes: updates, shutdown notices with a time, announcements and typed
 * dispatches.
 */
namespace Playground.App
{
    public interface IGameDelegate
    {
        void OnGameUpdated(Game game);

        void OnGameShuttingDown(string msg, long time);

        void OnGameAnnouncement(string msg);

        void OnGameDispatch(string type, object data);
    }
}
