/*
 * Callbacks for readiness and, each with an Error, for errors, disconnects and shutdown.
 */
namespace Playground.App
{
    public interface IPlaygroundDelegate
    {
        void OnPlaygroundReady();

        void OnPlaygroundError(Error err);

        void OnPlaygroundDisconnect(Error err);

        void OnPlaygroundShutdown(Error err);
    }
}
