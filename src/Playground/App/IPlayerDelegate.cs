/*
 * Callbacks for player changes and for changes to a named group.
 */
namespace Playground.App
{
    public interface IPlayerDelegate
    {
        void OnPlayerUpdated();

        void OnGroupUpdated(string name);
    }
}
