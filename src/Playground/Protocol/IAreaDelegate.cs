/*
 * Declares the server's area push callbacks. Area has a matching handler for each, keeping
 * entities per layer under their Key, and its OnDestroy drops the named instance.
 */
namespace Playground.Protocol
{
    /// <summary>
    /// Server pushes about areas, each named by its first argument.
    /// </summary>
    public interface IAreaDelegate
    {
        void OnAreaUpdate(string name, PayloadArea data);
        void OnAreaDispatch(string name, string type, byte[] data);
        /// <summary>
        /// In Area, enter, update and move all store the entity under its Key, so a repeated enter
        /// replaces the earlier entry rather than adding a second.
        /// </summary>
        void OnAreaEntityEnter(string area, int layer, AreaEntity entity);
        void OnAreaEntityExit(string area, int layer, AreaEntity entity);
        void OnAreaEntityUpdate(string area, int layer, AreaEntity entity);
        void OnAreaEntityMove(string area, int layer, byte[] srcLoc, AreaEntity entity);
        void OnAreaDestroy(string name);
    }
}
