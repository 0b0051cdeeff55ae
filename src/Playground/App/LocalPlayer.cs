using System.Collections.Generic;

namespace Playground.App
{
    /// <summary>
    /// The signed-in player (Manager.LocalPlayer): a Player that also sends the player's script
    /// requests and messages and sets its name.
    /// </summary>
    public class LocalPlayer : Player
    {
        public LocalPlayer(InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas)
            : base(info, props, profile)
        {
            Groups = groups;
            Areas = areas;
        }

        /// <summary>
        /// Sends a script request with a datagram and receives one back. The player payload of
        /// the reply is applied and listeners hear OnPlayerUpdated before del runs, so del sees
        /// the player as the reply left it.
        /// </summary>
        public void ScriptRequest<T1, T2>(string type, T1 args, ReqScriptRequestDel<T2> del) where T1 : class where T2 : class
        {
            var self = this;
            byte[] data = Manager.Driver.Serialize<T1>(args);
            Manager.Instance.ProtoPlayer.RequestScriptRequest(type, data, (typeOut, dataOut, player, err) =>
            {
                if (err == Error.OK && player != null
                    && self.Update(player.Base, player.Props, player.Profile, player.Groups, player.Areas))
                {
                    self.OnNotifyUpdate();
                }
                // A failed request may still carry the server's reply, which callers log.
                T2 res = dataOut != null ? Manager.Driver.Deserialize<T2>(Category.PLAYER, typeOut, dataOut) : null;
                if (del != null)
                    del(typeOut != null ? typeOut : type, res, err);
            });
        }

        /// <summary>
        /// Sends a datagram to the player's script; no reply.
        /// </summary>
        public void ScriptMessage<T>(string type, T args)
        {
            byte[] data = Manager.Driver.Serialize<T>(args);
            Manager.Instance.ProtoPlayer.RequestScriptMessage(type, data);
        }

        public void SetNameRequest(string name, ReqDel del)
        {
            var self = this;
            Manager.Instance.ProtoPlayer.RequestSetName(name, (Error err) =>
            {
                if (err == Error.OK)
                {
                    self.Info.Name = name;
                    self.OnNotifyUpdate();
                }
                if (del != null)
                    del(err);
            });
        }
    }
}
