/*
 * Callbacks an implementer receives about the local player's state, messages and group membership;
 * all seven members must be supplied, both OnPlayerUpdate overloads included.
 */
using System.Collections.Generic;

namespace Playground.Protocol
{
    /// <summary>
    /// Server pushes about the local player.
    /// </summary>
    public interface IPlayerDelegate
    {
        void OnPlayerUpdate(PayloadPlayer player);
        /// <summary>
        /// Overload of the line above; the compiler picks one by the argument types.
        /// </summary>
        void OnPlayerUpdate(InfoPlayer player, byte[] props, byte[] profile, List<string> groups, List<string> areas);
        void OnPlayerDispatch(string type, byte[] data);
        void OnPlayerTerminate(string reason);
        void OnPlayerReset(InfoPlayer player, byte[] props, byte[] profile, List<string> groups, List<string> areas);
        void OnPlayerGroupJoined(string name, long pKey, string playerName);
        void OnPlayerGroupLeft(string name, long pKey, string playerName);
    }
}
