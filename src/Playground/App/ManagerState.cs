namespace Playground.App
{
    /// <summary>
    /// The Manager's connection phases, reported to Manager.StateChangeObserver.
    /// </summary>
    public enum ManagerState
    {
        START,
        SETUP,
        LOGIN,
        READY,
        STOP,
        DISCONNECT
    }
}
