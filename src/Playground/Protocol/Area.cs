/*
 * Decodes server pushes in the area range of message types and forwards each one, through Notify,
 * as a call on the registered IAreaDelegates. Manager hands OnReceive a type, a buffer and a start
 * offset. IsCommType first turns away types outside the range. A switch then picks the Thrift
 * struct for the type, reads it with the compact protocol from that offset, and passes its fields
 * to the delegate method for that message. Nothing is ever sent, so the Manager is used only to
 * register at construction and no reference to it is kept.
 */
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of area protocol: the server pushes what happens in the areas the local
    /// player is in to the registered IAreaDelegates. It has no requests.
    /// </summary>
    public class Area : Notifier<IAreaDelegate>, IProtocol, IManagerDelegate
    {
        public Area(Manager mgr)
        {
            mgr.Register(this);
        }

        /// <summary>
        /// Returns false without reading data for a type outside the range. It also returns false
        /// for an in-range type that matches no case, for example 850 if it names none of the
        /// messages below, so the caller can tell the message went unhandled.
        /// </summary>
        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            if (!IsCommType(type))
            {
                return false;
            }

            // The reader starts at offset, so bytes of data before it are never parsed.
            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            var handled = true;
            switch ((CommType)type)
            {
                // Each case has its own block so every case can declare its own msg. The lambda
                // captures that msg, which still holds the decoded fields when Notify runs it for
                // each delegate.
                case CommType.MSG_AREA_UPDATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaUpdate>(proto);
                        Notify(d => d.OnAreaUpdate(msg.Name, msg.Area));
                    }

                    break;
                case CommType.MSG_AREA_DISPATCH:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaDispatch>(proto);
                        Notify(d => d.OnAreaDispatch(msg.Name, msg.Type, msg.Data));
                    }

                    break;
                case CommType.MSG_AREA_ENTITY_ENTER:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaEntityEnter>(proto);
                        Notify(d => d.OnAreaEntityEnter(msg.Name, msg.Layer, msg.Entity));
                    }

                    break;
                case CommType.MSG_AREA_ENTITY_EXIT:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaEntityExit>(proto);
                        Notify(d => d.OnAreaEntityExit(msg.Name, msg.Layer, msg.Entity));
                    }

                    break;
                case CommType.MSG_AREA_ENTITY_UPDATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaEntityUpdate>(proto);
                        Notify(d => d.OnAreaEntityUpdate(msg.Name, msg.Layer, msg.Entity));
                    }

                    break;
                case CommType.MSG_AREA_ENTITY_MOVE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaEntityMove>(proto);
                        // Move passes Source as well, the raw bytes from field 3, which the enter,
                        // exit and update messages lack.
                        Notify(d => d.OnAreaEntityMove(msg.Name, msg.Layer, msg.Source, msg.Entity));
                    }

                    break;
                case CommType.MSG_AREA_DESTROY:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAreaDestroy>(proto);
                        Notify(d => d.OnAreaDestroy(msg.Name));
                    }

                    break;
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        /// <summary>
        /// Area sends no requests, so no request of its range can fail.
        /// </summary>
        public void OnError(int type, object cb, Error err)
        {
        }

        /// <summary>
        /// Area takes types 801 to 900. For example 801 and 900 pass, while 901 fails the strict
        /// upper bound and 800 fails the lower one.
        /// </summary>
        private static bool IsCommType(int commType)
        {
            return (commType >= 801)
            && (commType < 901);
        }
    }
}
