namespace Playground.Protocol
{
    /// <summary>
    /// Server pushes about the game instance.
    /// </summary>
    public interface IGameDelegate
    {
        void OnGameShuttingDown(string msg, long time);
        void OnGameAnnouncement(string msg);
        void OnGameDispatch(string type, byte[] data);
        void OnGameUpdate(InfoGame info, byte[] data);
    }
}
