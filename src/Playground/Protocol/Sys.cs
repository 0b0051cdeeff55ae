/*
 * Sends system requests (info and clock sync) through a transport Manager and turns the manager's
 * replies and failures back into caller callbacks. Construction with a manager, or setting
 * TransManager, registers this object so the manager routes incoming messages to OnReceive and
 * failures to OnError. The delegate given to each request travels with it and comes back as
 * callbackArgs or cb, where it is cast to the delegate type that matches the message type.
 * Responses are decoded from the Thrift compact protocol, while a pushed system error is broadcast
 * to ISysDelegate listeners instead of a single callback.
 */
using MsgPack;

using System;
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using UnityEngine;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of system protocol.
    /// </summary>
    public class Sys : Notifier<ISysDelegate>, IProtocol, IManagerDelegate
    {
        /// <summary>
        /// Stays null after the parameterless constructor until TransManager is assigned, so
        /// requests need a manager set first.
        /// </summary>
        private Manager mTransManager;

        //--------------------------------------------------//
        public Sys()
        {
            mTransManager = null;
        }

        public Sys(Manager mgr)
        {
            mTransManager = mgr;
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        /// <summary>
        /// Requests the system info using the specified delegate.
        /// </summary>
        public void RequestSysInfo(ReqStringDel del)
        {
            var req = new ReqSysInfo();
            // del is handed to the manager with the request and returned later as callbackArgs in
            // OnReceive or as cb in OnError.
            TransManager.Send((int)CommType.REQ_SYS_INFO, req, del, false);
        }

        public void RequestSysClockSync(Int64 time, ReqLongDel del)
        {
            var req = new ReqSysClockSync(time);
            TransManager.Send((int)CommType.REQ_SYS_CLOCK_SYNC, req, del, false);
        }

        //-------------------------------------------------------------//
        // Properties.
        //-------------------------------------------------------------//

        public Manager TransManager
        {
            get
            {
                return mTransManager;
            }

            set
            {
                // Unregistering from the previous manager first keeps it from routing further
                // messages to this object after the switch.
                if (TransManager != null)
                {
                    mTransManager.Unregister(this);
                }

                mTransManager = value;
                mTransManager.Register(this);
            }
        }

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            // Types outside this protocol's range return false so the manager can offer the
            // message elsewhere.
            if (!IsCommType(type))
            {
                return false;
            }

            // Deserialize Thrift.
            var mem = new Thrift.Transport.TMemoryBuffer(data, offset);
            // The payload starting at offset must be compact-encoded Thrift, or deserializing the
            // matching response type will fail.
            var proto = new TCompactProtocol(mem);

            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_SYS_INFO:
                    {
                        var reqInfoRsp = Thrift.Transport.TMemoryBuffer.DeSerialize<RspSysInfo>(proto);
                        OnRequestSysInfo(reqInfoRsp, callbackArgs);
                    }

                    break;
                case CommType.RSP_SYS_CLOCK_SYNC:
                    {
                        var reqClockRsp = Thrift.Transport.TMemoryBuffer.DeSerialize<RspSysClockSync>(proto);
                        OnRequestSysClockSync(reqClockRsp, callbackArgs);
                    }

                    break;
                case CommType.MSG_SYS_ERROR:
                    {
                        var msgSysError = Thrift.Transport.TMemoryBuffer.DeSerialize<MsgSysError>(proto);
                        // Server-pushed error messages answer no request, so they carry no
                        // callback and go to all listeners.
                        OnMsgError(msgSysError);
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
            if (!IsCommType(type))
            {
                return;
            }

            switch ((CommType)type)
            {
                case CommType.REQ_SYS_INFO:
                    if (cb != null)
                    {
                        var del = (ReqStringDel)cb;
                        // On failure the string result is null and the transport error is passed
                        // through.
                        del(null, err);
                    }

                    break;
                case CommType.REQ_SYS_CLOCK_SYNC:
                    if (cb != null)
                    {
                        var del = (ReqLongDel)cb;
                        // On failure the clock delta is reported as 0 alongside the error.
                        del(0, err);
                    }

                    break;
                default:
                    UnityEngine.Debug.Log("Unhandled SysProtocol Error: " + (CommType)type);
                    break;
            }
        }

        private static bool IsCommType(int commType)
        {
            // Accepts 1 through 100 inclusive; for example 100 passes while 101 and 0 are
            // rejected.
            return (commType >= 1)
            && (commType < 101);
        }
        
        private void OnRequestSysInfo(RspSysInfo rsp, object cb)
        {
            if (cb != null)
            {
                var del = (ReqStringDel)cb;
                // The response's Results value fills the delegate's second argument, so the
                // server's outcome reaches the caller as its error.
                del(rsp.Vsn, rsp.Results);
            }
        }

        private void OnMsgError(MsgSysError msg)
        {
            Notify((d) =>
            {
                d.OnSysError(msg.Data, msg.Results);
            });
        }

        private void OnRequestSysClockSync(RspSysClockSync rsp, object cb)
        {
            if (cb != null)
            {
                var del = (ReqLongDel)cb;
                // A decoded clock-sync response always counts as success; only Delta carries data.
                del(rsp.Delta, Error.NONE);
            }
        }
    }
}
