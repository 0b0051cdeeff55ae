/*
 * Sends group requests through a shared transport manager and turns its replies and failures back
 * into typed callbacks. Each Request method wraps its arguments in a Thrift request object and
 * passes it to Manager.Send with a type code and the caller's delegate. OnReceive decodes the
 * matching response with the compact protocol and casts the callback object back to that delegate
 * type. OnError calls the same delegate with null data and the error. The constructor registers
 * the instance with the manager, and IsCommType limits both handlers to type codes 401 through
 * 500.
 */
using Playground.Transport;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of group protocol: creating groups, their profiles and scripts, and
    /// following (registering with) a group.
    /// </summary>
    public class Group : IProtocol, IManagerDelegate
    {
        /// <summary>
        /// These are the callback shapes, one per reply layout. OnReceive and OnError pick the cast
        /// from the message type. ReqGroupDel serves register, sync and unregister because their
        /// replies carry the same three fields.
        /// </summary>
        public delegate void ReqGroupCreateDel(string name, PayloadPlayer player, byte[] data, Error err);
        public delegate void ReqGroupProfileDel(byte[] profile, Error err);
        public delegate void ReqGroupScriptDel(string name, PayloadGroup group, string typeOut, byte[] dataOut, Error err);
        public delegate void ReqGroupDel(string name, PayloadGroup group, Error err);

        /// <summary>
        /// Set once in the constructor and used by every Request method.
        /// </summary>
        private Manager mTransManager;

        public Group(Manager mgr)
        {
            mTransManager = mgr;
            // mTransManager is assigned first, so the field is already set when the manager
            // receives a reference to this object.
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        /// <summary>
        /// Creates the group and makes the local player its first member; the reply carries the
        /// player record afterwards and the create script's answer.
        /// </summary>
        public void RequestCreate(string name, string type, byte[] data, ReqGroupCreateDel del)
        {
            var req = new ReqGroupCreate(name, type, data);
            // The delegate travels as the callback object. OnReceive casts it back to
            // ReqGroupCreateDel for RSP_GROUP_CREATE, and OnError does the same for
            // REQ_GROUP_CREATE.
            mTransManager.Send((int)CommType.REQ_GROUP_CREATE, req, del, false);
        }

        public void RequestProfile(string name, string type, ReqGroupProfileDel del)
        {
            var req = new ReqGroupProfile(name, type);
            mTransManager.Send((int)CommType.REQ_GROUP_PROFILE, req, del, false);
        }

        public void RequestScriptRequest(string name, string type, byte[] data, ReqGroupScriptDel del)
        {
            var req = new ReqGroupScriptRequest(name, type, data);
            mTransManager.Send((int)CommType.REQ_GROUP_SCRIPT_REQUEST, req, del, false);
        }

        /// <summary>
        /// Like RequestScriptRequest, but the server sends no reply.
        /// </summary>
        public void RequestScriptMessage(string name, string type, byte[] data)
        {
            var req = new ReqGroupScriptMessage(name, type, data);
            // A null callback makes OnError return early for this type, and OnReceive has no
            // response case for it.
            mTransManager.Send((int)CommType.REQ_GROUP_SCRIPT_MESSAGE, req, null, false);
        }

        public void RequestRegister(string name, ReqGroupDel del)
        {
            var req = new ReqGroupRegister(name);
            mTransManager.Send((int)CommType.REQ_GROUP_REGISTER, req, del, false);
        }

        public void RequestSync(string name, ReqGroupDel del)
        {
            var req = new ReqGroupSync(name);
            mTransManager.Send((int)CommType.REQ_GROUP_SYNC, req, del, false);
        }

        public void RequestUnregister(string name, ReqGroupDel del)
        {
            var req = new ReqGroupUnregister(name);
            mTransManager.Send((int)CommType.REQ_GROUP_UNREGISTER, req, del, false);
        }

        //-------------------------------------------------------------//
        // Replies.
        //-------------------------------------------------------------//

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            // Type codes outside 401 to 500 are not decoded here. Returning false without touching
            // the payload reports them as not handled.
            if (!IsCommType(type))
            {
                return false;
            }

            // The reader is built before the switch, so it also exists for in-range types that
            // fall to the default case and are never read.
            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_GROUP_CREATE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupCreate>(proto);
                        // Without a callback the decoded reply is dropped, but the message still
                        // counts as handled.
                        if (callbackArgs != null)
                        {
                            ((ReqGroupCreateDel)callbackArgs)(rsp.Name, rsp.Player, rsp.Data, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GROUP_PROFILE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupProfile>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGroupProfileDel)callbackArgs)(rsp.Profile, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GROUP_SCRIPT_REQUEST:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupScriptRequest>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGroupScriptDel)callbackArgs)(rsp.Name, rsp.Group, rsp.Type, rsp.Data, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GROUP_REGISTER:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupRegister>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGroupDel)callbackArgs)(rsp.Name, rsp.Group, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GROUP_SYNC:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupSync>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGroupDel)callbackArgs)(rsp.Name, rsp.Group, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_GROUP_UNREGISTER:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspGroupUnregister>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqGroupDel)callbackArgs)(rsp.Name, rsp.Group, rsp.Result);
                        }
                    }

                    break;
                default:
                    // Any in-range code without a response case here is reported as not handled.
                    handled = false;
                    break;
            }

            return handled;
        }

        /// <summary>
        /// Switches on the request code, not the response code. It calls the request's delegate
        /// with null for every data argument, so a callback has to check err before using the other
        /// arguments.
        /// </summary>
        public void OnError(int type, object cb, Error err)
        {
            // A null callback, which RequestScriptMessage always sends, ends here before the
            // switch. That type therefore never reaches the log in the default case.
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            switch ((CommType)type)
            {
                case CommType.REQ_GROUP_CREATE:
                    ((ReqGroupCreateDel)cb)(null, null, null, err);
                    break;
                case CommType.REQ_GROUP_PROFILE:
                    ((ReqGroupProfileDel)cb)(null, err);
                    break;
                case CommType.REQ_GROUP_SCRIPT_REQUEST:
                    ((ReqGroupScriptDel)cb)(null, null, null, null, err);
                    break;
                case CommType.REQ_GROUP_REGISTER:
                case CommType.REQ_GROUP_SYNC:
                case CommType.REQ_GROUP_UNREGISTER:
                    ((ReqGroupDel)cb)(null, null, err);
                    break;
                default:
                    // Reached for an in-range code that has a non-null callback but no case above.
                    // The callback is then never invoked.
                    UnityEngine.Debug.Log("Unhandled GroupProtocol Error: " + (CommType)type);
                    break;
            }
        }

        private static bool IsCommType(int commType)
        {
            // This is a half-open range: 401 and 500 pass, while 400 and 501 fail.
            return (commType >= 401)
            && (commType < 501);
        }
    }
}
