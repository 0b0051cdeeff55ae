/*
 * Sends the five mailbox requests through a shared Manager and turns its replies and server pushes
 * back into calls. Each Request method wraps its arguments in a request struct and hands it to the
 * Manager together with the caller's delegate. That delegate later returns as callbackArgs in
 * OnReceive or as cb in OnError. OnReceive decodes the body with the compact protocol, casts the
 * stored delegate to the type that belongs to that reply, and invokes it. Pushes carry no delegate
 * and go to every registered IMailboxDelegate through Notify. Only message types 501 to 600 are
 * claimed; any other type gets false or no action.
 */
using System.Collections.Generic;
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of mailbox protocol: the local player's mail; pushes about it go to the
    /// registered IMailboxDelegates.
    /// </summary>
    public class Mailbox : Notifier<IMailboxDelegate>, IProtocol, IManagerDelegate
    {
        /// <summary>
        /// Reply callback for RequestLoad; when OnError reports a failure, the mailbox argument is
        /// null and only err carries information.
        /// </summary>
        public delegate void ReqMailboxDel(InfoMailbox mailbox, Error err);
        /// <summary>
        /// Reply callback for RequestMailBody; OnError passes null for both message and data.
        /// </summary>
        public delegate void ReqMailBodyDel(string message, byte[] data, Error err);
        /// <summary>
        /// Reply callback for RequestExecute; the first six arguments come from the reply's player
        /// payload and script results, and OnError passes null for all six.
        /// </summary>
        public delegate void ReqMailExecuteDel(InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas, byte[] results, Error err);

        /// <summary>
        /// Shared transport that every request goes through; the delegate given to its Send comes
        /// back here as callbackArgs in OnReceive or as cb in OnError.
        /// </summary>
        private Manager mTransManager;

        public Mailbox(Manager mgr)
        {
            mTransManager = mgr;
            // Registration happens in the constructor, so an instance takes part in the Manager's
            // traffic as soon as it is built, and nothing in this class undoes it.
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        /// <summary>
        /// The headers of all mail in the local player's mailbox.
        /// </summary>
        public void RequestLoad(ReqMailboxDel del)
        {
            var req = new ReqMailboxLoad();
            // The delegate travels with the request, and the RSP_MAILBOX_LOAD branch casts it back
            // to ReqMailboxDel. A delegate of another type would make that cast throw.
            mTransManager.Send((int)CommType.REQ_MAILBOX_LOAD, req, del, false);
        }

        /// <summary>
        /// Asks for the message text and attached data of the mail with key mailKey; the answer
        /// reaches del through the RSP_MAILBOX_BODY branch.
        /// </summary>
        public void RequestMailBody(long mailKey, ReqMailBodyDel del)
        {
            var req = new ReqMailboxBody(mailKey);
            mTransManager.Send((int)CommType.REQ_MAILBOX_BODY, req, del, false);
        }

        /// <summary>
        /// Sends mail to the player to; expires is in hours.
        /// </summary>
        public void RequestSend(long to, string title, string msg, byte[] data, int expires, List<string> tags, ReqDel del)
        {
            // Arguments are stored as given; a null title, message, data or tags list is left off
            // the wire rather than sent empty.
            var req = new ReqMailboxSend(to, title, msg, data, expires, tags);
            mTransManager.Send((int)CommType.REQ_MAILBOX_SEND, req, del, false);
        }

        public void RequestDelete(long mailKey, ReqDel del)
        {
            // The reply carries only a result code, so the plain ReqDel callback type is enough.
            var req = new ReqMailboxDelete(mailKey);
            mTransManager.Send((int)CommType.REQ_MAILBOX_DELETE, req, del, false);
        }

        /// <summary>
        /// Runs the mail's script with data and removes the mail; the reply carries the player
        /// record afterwards and the script's results.
        /// </summary>
        public void RequestExecute(long mailKey, byte[] data, ReqMailExecuteDel del)
        {
            var req = new ReqMailboxExecute(mailKey, data);
            mTransManager.Send((int)CommType.REQ_MAILBOX_EXECUTE, req, del, false);
        }

        //-------------------------------------------------------------//
        // Replies and pushes.
        //-------------------------------------------------------------//

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            if (!IsCommType(type))
            {
                return false;
            }

            // The payload begins at offset inside data, so the buffer starts reading there rather
            // than at the start of the array.
            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_MAILBOX_LOAD:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspMailboxLoad>(proto);
                        // callbackArgs is null for a request sent without a callback; the reply is
                        // still decoded but no one is told.
                        if (callbackArgs != null)
                        {
                            ((ReqMailboxDel)callbackArgs)(rsp.Mailbox, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_MAILBOX_BODY:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspMailboxBody>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqMailBodyDel)callbackArgs)(rsp.Message, rsp.Data, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_MAILBOX_SEND:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspMailboxSend>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqDel)callbackArgs)(rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_MAILBOX_DELETE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspMailboxDelete>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqDel)callbackArgs)(rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_MAILBOX_EXECUTE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspMailboxExecute>(proto);
                        // A reply without a player struct gets a new PayloadPlayer instead, so the
                        // callback receives that object's default fields rather than triggering a
                        // null dereference here.
                        var p = rsp.Player ?? new PayloadPlayer();
                        if (callbackArgs != null)
                        {
                            ((ReqMailExecuteDel)callbackArgs)(p.Base, p.Props, p.Profile, p.Groups, p.Areas, rsp.Results, rsp.Result);
                        }
                    }

                    break;
                case CommType.MSG_MAIL_RECEIVED:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgMailReceived>(proto);
                        // Pushes answer no request, so callbackArgs is ignored and each registered
                        // IMailboxDelegate is called; Mail is null if the push lacked field 1.
                        Notify(d => d.OnMailReceived(msg.Mail));
                    }

                    break;
                case CommType.MSG_MAIL_EXPIRED:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgMailExpired>(proto);
                        Notify(d => d.OnMailExpired(msg.MailKey));
                    }

                    break;
                case CommType.MSG_MAIL_DELETED:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgMailDeleted>(proto);
                        Notify(d => d.OnMailDeleted(msg.MailKey));
                    }

                    break;
                default:
                    // A type inside 501 to 600 without a case here is reported as not handled.
                    handled = false;
                    break;
            }

            return handled;
        }

        public void OnError(int type, object cb, Error err)
        {
            // Errors are keyed by request type, whereas OnReceive matches reply types. A request
            // sent without a callback has no one to tell.
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            switch ((CommType)type)
            {
                case CommType.REQ_MAILBOX_LOAD:
                    ((ReqMailboxDel)cb)(null, err);
                    break;
                case CommType.REQ_MAILBOX_BODY:
                    ((ReqMailBodyDel)cb)(null, null, err);
                    break;
                // Send and delete share the ReqDel callback type, so one branch serves both.
                case CommType.REQ_MAILBOX_SEND:
                case CommType.REQ_MAILBOX_DELETE:
                    ((ReqDel)cb)(err);
                    break;
                case CommType.REQ_MAILBOX_EXECUTE:
                    ((ReqMailExecuteDel)cb)(null, null, null, null, null, null, err);
                    break;
                default:
                    // In-range types without a case are only logged; no callback is invoked for
                    // them.
                    UnityEngine.Debug.Log("Unhandled MailboxProtocol Error: " + (CommType)type);
                    break;
            }
        }

        private static bool IsCommType(int commType)
        {
            // Bounds are inclusive at 501 and exclusive at 601, so 501 and 600 are accepted while
            // 500 and 601 are rejected.
            return (commType >= 501)
            && (commType < 601);
        }
    }
}
