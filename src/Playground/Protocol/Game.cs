/*
 * Sends game-range requests through a transport Manager and turns the game-range frames it
 * receives back into callbacks. Requests that expect a reply carry a delegate. OnReceive casts
 * that delegate according to the reply code and calls it with the decoded fields, and OnError
 * calls it with null fields and the error. Pushes carry no delegate and go out to the
 * IGameDelegates through Notify. Every incoming code is range-checked first, so codes outside
 * 301-400 are declined.
 */
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of game protocol: the game instance's profile and scripts; pushes about
    /// the game go to the registered IGameDelegates.
    /// </summary>
    public class Game : Notifier<IGameDelegate>, IProtocol, IManagerDelegate
    {
        public delegate void ReqGameProfileDel(InfoGame game, byte[] profile, Error err);
        public delegate void ReqGameScriptDel(string typeOut, byte[] dataOut, InfoGame game, byte[] profile, Error err);

        /// <summary>
        /// Set once by the constructor; all three request methods send through it.
        /// </summary>
        private Manager mTransManager;

        public Game(Manager mgr)
        {
            mTransManager = mgr;
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        /// <summary>
        /// The game's info and its profile of the given type (e.g. "public").
        /// </summary>
        public void RequestProfile(string type, ReqGameProfileDel del)
        {
            var req = new ReqGameProfile(type);
            // The delegate travels with the request; when RSP_GAME_PROFILE arrives OnReceive casts
            // callbackArgs to ReqGameProfileDel, so only that delegate type fits here.
            mTransManager.Send((int)CommType.REQ_GAME_PROFILE, req, del, false);
        }

        /// <summary>
        /// Runs the game script named type with data; the reply carries the script's answer and the
        /// game's info and profile when the script changed them.
        /// </summary>
        public void RequestScriptRequest(string type, byte[] data, ReqGameScriptDel del)
        {
            var req = new ReqGameScriptRequest(type, data);
            mTransManager.Send((int)CommType.REQ_GAME_SCRIPT_REQUEST, req, del, false);
        }

        /// <summary>
        /// Like RequestScriptRequest, but the server sends no reply.
        /// </summary>
        public void RequestScriptMessage(string type, byte[] data)
        {
            var req = new ReqGameScriptMessage(type, data);
            // No callback is passed: OnReceive has no case for a script message reply, and OnError
            // returns at once when cb is null.
            mTransManager.Send((int)CommType.REQ_GAME_SCRIPT_MESSAGE, req, null, false);
        }

        //-------------------------------------------------------------//
        // Replies and pushes.
        //-------------------------------------------------------------//

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            // A code from another protocol, such as 401 from the group range, returns false
            // without reading data.
            if (!IsCommType(type))
            {
                return false;
            }

            // Decoding starts at offset inside data, so bytes before offset are not read as part
            // of the message.
            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            // Stays true for the six cases below; an in-range code without a case, such as
            // REQ_GAME_PROFILE 301, falls to default and reports false.
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_GAME_PROFILE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGameProfile>(proto);
                        // A reply is still decoded when no callback came with it, and is then
                        // dropped.
                        if (callbackArgs != null)
                        {
                            ((ReqGameProfileDel)callbackArgs)(rsp.Game, rsp.Profile, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GAME_SCRIPT_REQUEST:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGameScriptRequest>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGameScriptDel)callbackArgs)(rsp.Type, rsp.Data, rsp.Game, rsp.Profile, rsp.Result);
                        }
                    }

                    break;
                case CommType.MSG_GAME_SHUTTING_DOWN:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgGameShuttingDown>(proto);
                        // Pushes have no per-request callback; the lambda captures the decoded msg
                        // and Notify runs it for the registered IGameDelegates.
                        Notify(d => d.OnGameShuttingDown(msg.Message, msg.Time));
                    }

                    break;
                case CommType.MSG_GAME_ANNOUNCEMENT:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgGameAnnouncement>(proto);
                        Notify(d => d.OnGameAnnouncement(msg.Message));
                    }

                    break;
                case CommType.MSG_GAME_DISPATCH:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgGameDispatch>(proto);
                        Notify(d => d.OnGameDispatch(msg.Type, msg.Data));
                    }

                    break;
                case CommType.MSG_GAME_UPDATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgGameUpdate>(proto);
                        Notify(d => d.OnGameUpdate(msg.Game, msg.Profile));
                    }

                    break;
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        public void OnError(int type, object cb, Error err)
        {
            // Script messages are sent with a null callback, so their errors stop at this guard,
            // as do codes from other protocols.
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            switch ((CommType)type)
            {
                // Errors reach the caller through the same delegate as a reply, with every data
                // argument null and only err set.
                case CommType.REQ_GAME_PROFILE:
                    ((ReqGameProfileDel)cb)(null, null, err);
                    break;
                case CommType.REQ_GAME_SCRIPT_REQUEST:
                    ((ReqGameScriptDel)cb)(null, null, null, null, err);
                    break;
                default:
                    UnityEngine.Debug.Log("Unhandled GameProtocol Error: " + (CommType)type);
                    break;
            }
        }

        /// <summary>
        /// Half-open range: 301 and 400 pass, 300 and 401 do not, which matches the Game block in
        /// CommType.
        /// </summary>
        private static bool IsCommType(int commType)
        {
            return (commType >= 301)
            && (commType < 401);
        }
    }
}
