/*
 * Turns player operations into typed request structs sent through the shared transport Manager,
 * and turns incoming frames into calls on a reply delegate or on every registered IPlayerDelegate.
 * Each Request method pairs a request struct with its CommType and passes the caller's delegate to
 * Manager.Send as the callback object. OnReceive decodes a reply with the compact protocol and
 * casts that object back to the delegate type for that reply. Push frames (the MSG_ types) carry
 * no callback and are fanned out through Notify instead. OnError sends transport failures, keyed
 * by the request type, to the same delegates with empty values. Both entry points ignore every
 * type outside 101–200.
 */
using System.Collections.Generic;
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of player protocol: login, profiles, group membership and the player's
    /// script requests; pushes about the player go to the registered IPlayerDelegates.
    /// </summary>
    public class Player : Notifier<IPlayerDelegate>, IProtocol, IManagerDelegate
    {
        /// <summary>
        /// On the failure path OnError passes 0 or null for every argument but err, so a handler
        /// must look at err before it trusts info, props, groups, areas or mailbox.
        /// </summary>
        public delegate void ReqPlayerLoginDel(long remoteTimeMs, InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas, InfoMailbox mailbox, Error err);
        /// <summary>
        /// Called with the raw profile bytes of the requested type; on failure profile is null.
        /// </summary>
        public delegate void ReqPlayerProfileDel(byte[] profile, Error err);
        /// <summary>
        /// Receives the fields of one PayloadPlayer spread out as arguments; OnReceive swaps a
        /// missing payload for an empty one, so on a reply without a player these arrive as the
        /// empty payload's values.
        /// </summary>
        public delegate void ReqPlayerInfoDel(InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas, Error err);
        /// <summary>
        /// Shared by join and leave replies, so the signature alone doesn't tell a handler which
        /// request it answers; keep separate delegates or check name if that matters.
        /// </summary>
        public delegate void ReqPlayerGroupDel(string name, PayloadPlayer player, byte[] data, Error err);
        /// <summary>
        /// typeOut and dataOut are the script's own answer as carried in the reply, not the type
        /// and data that were sent.
        /// </summary>
        public delegate void ReqPlayerScriptDel(string typeOut, byte[] dataOut, PayloadPlayer player, Error err);

        /// <summary>
        /// The only state this class holds; set once in the constructor and used by every request.
        /// </summary>
        private Manager mTransManager;

        /// <summary>
        /// The instance is registered with the manager before the constructor returns, so it can be
        /// handed frames as soon as it exists.
        /// </summary>
        public Player(Manager mgr)
        {
            mTransManager = mgr;
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        /// <summary>
        /// accountKey is the account name (or Google Play id) the auth step signed in with.
        /// </summary>
        public void RequestLogin(long gKey, long pKey, string token, string accountKey, ReqPlayerLoginDel del)
        {
            // GKey and PKey always go on the wire even when 0; token and accountKey are left out
            // when null (see ReqPlayerLogin.Write).
            var req = new ReqPlayerLogin(gKey, pKey, token, accountKey);
            mTransManager.Send((int)CommType.REQ_PLAYER_LOGIN, req, del, false);
        }

        public void RequestLogout(string token, ReqDel del)
        {
            // The token given here travels as field 1 of ReqPlayerLogout; a null token sends an
            // empty struct.
            var req = new ReqPlayerLogout(token);
            mTransManager.Send((int)CommType.REQ_PLAYER_LOGOUT, req, del, false);
        }

        /// <summary>
        /// One profile of any player, by type (e.g. "public").
        /// </summary>
        public void RequestProfile(long pKey, string type, ReqPlayerProfileDel del)
        {
            // Answered by RSP_PLAYER_PROFILE, which OnReceive hands to the delegate as raw bytes
            // plus Result.
            var req = new ReqPlayerProfile(pKey, type);
            mTransManager.Send((int)CommType.REQ_PLAYER_PROFILE, req, del, false);
        }

        /// <summary>
        /// The whole record of a player: info, props, profile, groups and areas.
        /// </summary>
        public void RequestProfile(long pKey, ReqPlayerInfoDel del)
        {
            // Shares its name with the profile-by-type overload; the delegate type picks between
            // them, so passing a ReqPlayerInfoDel sends REQ_PLAYER_INFO and gets the whole record.
            var req = new ReqPlayerInfo(pKey);
            mTransManager.Send((int)CommType.REQ_PLAYER_INFO, req, del, false);
        }

        public void RequestGroupJoin(string name, byte[] data, ReqPlayerGroupDel del)
        {
            // data is passed through untouched as an opaque byte array; the reply echoes a name
            // and may carry its own data.
            var req = new ReqPlayerGroupJoin(name, data);
            mTransManager.Send((int)CommType.REQ_PLAYER_GROUP_JOIN, req, del, false);
        }

        public void RequestGroupLeave(string name, byte[] data, ReqPlayerGroupDel del)
        {
            // Same request shape and reply delegate as RequestGroupJoin; only the CommType and
            // struct name differ.
            var req = new ReqPlayerGroupLeave(name, data);
            mTransManager.Send((int)CommType.REQ_PLAYER_GROUP_LEAVE, req, del, false);
        }

        /// <summary>
        /// Runs the player script named type with data; the reply carries the script's answer and
        /// the player record as it stands afterwards (null when the script left it alone).
        /// </summary>
        public void RequestScriptRequest(string type, byte[] data, ReqPlayerScriptDel del)
        {
            // The delegate is stored as the callback and later cast to ReqPlayerScriptDel, both in
            // OnReceive and in OnError.
            var req = new ReqPlayerScriptRequest(type, data);
            mTransManager.Send((int)CommType.REQ_PLAYER_SCRIPT_REQUEST, req, del, false);
        }

        /// <summary>
        /// Like RequestScriptRequest, but the server sends no reply.
        /// </summary>
        public void RequestScriptMessage(string type, byte[] data)
        {
            var req = new ReqPlayerScriptMessage(type, data);
            // No callback is stored, so OnError's null check returns at once for this type and a
            // failed send reaches no caller.
            mTransManager.Send((int)CommType.REQ_PLAYER_SCRIPT_MESSAGE, req, null, false);
        }

        public void RequestSetName(string name, ReqDel del)
        {
            var req = new ReqPlayerSetName(name);
            // A null name leaves field 1 out of the request struct entirely.
            mTransManager.Send((int)CommType.REQ_PLAYER_SET_NAME, req, del, false);
        }

        //-------------------------------------------------------------//
        // Replies and pushes.
        //-------------------------------------------------------------//

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            // Returning false leaves the frame to the caller, since this class only decodes types
            // 101 to 200.
            if (!IsCommType(type))
            {
                return false;
            }

            // One protocol instance per frame, reading from data starting at offset; every case
            // below deserializes from it exactly once.
            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            // Stays true for every listed type; only the default branch clears it, so an in-range
            // type with no case is reported as unhandled.
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_PLAYER_LOGIN:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerLogin>(proto);
                        // A reply without a player payload is replaced by an empty PayloadPlayer
                        // so the field reads below can't throw NullReferenceException.
                        var p = rsp.Player ?? new PayloadPlayer();
                        // callbackArgs must be the ReqPlayerLoginDel given to RequestLogin; any
                        // other type here throws InvalidCastException from the cast.
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerLoginDel)callbackArgs)(rsp.RemoteTime, p.Base, p.Props, p.Profile, p.Groups, p.Areas, rsp.Mailbox, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_LOGOUT:
                    {
                        // Logout replies carry only Result, passed to the plain ReqDel.
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerLogout>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqDel)callbackArgs)(rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_PROFILE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerProfile>(proto);
                        // A null callback means nobody waits for this reply, so the decoded struct
                        // is simply dropped.
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerProfileDel)callbackArgs)(rsp.Profile, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_INFO:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerInfo>(proto);
                        // Same empty-payload substitution as the login reply, so the delegate gets
                        // the empty payload's Base, Props, Profile, Groups and Areas instead of a
                        // crash.
                        var p = rsp.Player ?? new PayloadPlayer();
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerInfoDel)callbackArgs)(p.Base, p.Props, p.Profile, p.Groups, p.Areas, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_GROUP_JOIN:
                    {
                        // Unlike login and info, rsp.Player is passed on as is and can be null.
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerGroupJoin>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerGroupDel)callbackArgs)(rsp.Name, rsp.Player, rsp.Data, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_GROUP_LEAVE:
                    {
                        // Uses the same delegate type as the join reply; the cast must match what
                        // RequestGroupLeave stored.
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerGroupLeave>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerGroupDel)callbackArgs)(rsp.Name, rsp.Player, rsp.Data, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_SCRIPT_REQUEST:
                    {
                        // rsp.Player goes to the delegate unchanged, with no empty-payload
                        // substitution.
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerScriptRequest>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqPlayerScriptDel)callbackArgs)(rsp.Type, rsp.Data, rsp.Player, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_PLAYER_SET_NAME:
                    {
                        // Set-name replies carry only Result, like logout.
                        var rsp = TMemoryBuffer.DeSerialize<RspPlayerSetName>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqDel)callbackArgs)(rsp.Result);
                        }
                    }

                    break;
                case CommType.MSG_PLAYER_UPDATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgPlayerUpdate>(proto);
                        // The lambda captures msg and runs once for each registered
                        // IPlayerDelegate; msg.Player is passed without a null check, so a push
                        // without a player arrives as null.
                        Notify(d => d.OnPlayerUpdate(msg.Player));
                    }

                    break;
                case CommType.MSG_PLAYER_DISPATCH:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgPlayerDispatch>(proto);
                        // Type and Data go straight through, so their meaning is settled between
                        // the server and the handlers.
                        Notify(d => d.OnPlayerDispatch(msg.Type, msg.Data));
                    }

                    break;
                case CommType.MSG_PLAYER_TERMINATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgPlayerTerminate>(proto);
                        // Reason may be null when the push left field 1 out.
                        Notify(d => d.OnPlayerTerminate(msg.Reason));
                    }

                    break;
                case CommType.MSG_PLAYER_RESET:
                    {
                        // Reset gets the empty-payload substitution, so handlers receive the empty
                        // payload's values rather than a null record.
                        var p = TMemoryBuffer.DeSerialize<MsgPlayerReset>(proto).Player ?? new PayloadPlayer();
                        Notify(d => d.OnPlayerReset(p.Base, p.Props, p.Profile, p.Groups, p.Areas));
                    }

                    break;
                case CommType.MSG_PLAYER_GROUP_JOINED:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgPlayerGroupJoined>(proto);
                        // PKey and PName name the member who joined; Name is the group.
                        Notify(d => d.OnPlayerGroupJoined(msg.Name, msg.PKey, msg.PName));
                    }

                    break;
                case CommType.MSG_PLAYER_GROUP_LEFT:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgPlayerGroupLeft>(proto);
                        // Same argument shape as the joined push, for a member leaving.
                        Notify(d => d.OnPlayerGroupLeft(msg.Name, msg.PKey, msg.PName));
                    }

                    break;
                default:
                    // Reached for a type between 101 and 200 with no case above, which makes
                    // OnReceive return false.
                    handled = false;
                    break;
            }

            return handled;
        }

        public void OnError(int type, object cb, Error err)
        {
            // Types here are request types (REQ_), the type the call was sent under, unlike
            // OnReceive, which sees reply and push types; a null callback needs no reply at all.
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            switch ((CommType)type)
            {
                // Login failure: remote time 0 and every payload value null, with only err
                // meaningful.
                case CommType.REQ_PLAYER_LOGIN:
                    ((ReqPlayerLoginDel)cb)(0, null, null, null, null, null, null, err);
                    break;
                // Both take the plain ReqDel, so one cast covers them.
                case CommType.REQ_PLAYER_LOGOUT:
                case CommType.REQ_PLAYER_SET_NAME:
                    ((ReqDel)cb)(err);
                    break;
                case CommType.REQ_PLAYER_PROFILE:
                    ((ReqPlayerProfileDel)cb)(null, err);
                    break;
                case CommType.REQ_PLAYER_INFO:
                    ((ReqPlayerInfoDel)cb)(null, null, null, null, null, err);
                    break;
                // Join and leave share ReqPlayerGroupDel, so the same all-null call fits both.
                case CommType.REQ_PLAYER_GROUP_JOIN:
                case CommType.REQ_PLAYER_GROUP_LEAVE:
                    ((ReqPlayerGroupDel)cb)(null, null, null, err);
                    break;
                case CommType.REQ_PLAYER_SCRIPT_REQUEST:
                    ((ReqPlayerScriptDel)cb)(null, null, null, err);
                    break;
                default:
                    // Reached for an in-range type with a callback but no case above; the callback
                    // is never invoked, so its caller waits with no answer.
                    UnityEngine.Debug.Log("Unhandled PlayerProtocol Error: " + (CommType)type);
                    break;
            }
        }

        private static bool IsCommType(int commType)
        {
            // Accepts 101 through 200 inclusive, 100 values: 101 and 200 pass, 100 and 201 fail. A
            // player CommType whose value falls outside this range never reaches either switch.
            return (commType >= 101)
            && (commType < 201);
        }
    }
}
