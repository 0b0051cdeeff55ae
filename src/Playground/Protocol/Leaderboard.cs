/*
 * Client side of the leaderboard exchange. Each Request method packs its arguments into a Thrift
 * request struct and passes it, with the caller's delegate, to the transport manager under a REQ
 * code. OnReceive decodes replies with the compact protocol and calls that delegate with the data
 * and Result, while OnError calls it with null data and the error. Only codes 601 through 700 are
 * claimed.
 */
using System.Collections.Generic;
using Playground.Transport;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of leaderboard protocol: the boards and their entries.
    /// </summary>
    public class Leaderboard : IProtocol, IManagerDelegate
    {
        /// <summary>
        /// On success each delegate gets the reply's data and Result; on failure it gets null data
        /// and the error, so callers must check err before touching the data.
        /// </summary>
        public delegate void ReqLeaderboardsDel(List<InfoLeaderboard> leaderboards, Error err);
        public delegate void ReqLeaderboardDel(InfoLeaderboard leaderboard, Error err);
        public delegate void ReqLeaderboardEntitiesDel(List<LeaderboardEntity> entities, Error err);
        public delegate void ReqLeaderboardEntityDel(LeaderboardEntity entity, Error err);

        private Manager mTransManager;

        public Leaderboard(Manager mgr)
        {
            mTransManager = mgr;
            mTransManager.Register(this);
        }

        //-------------------------------------------------------------//
        // Requests.
        //-------------------------------------------------------------//

        public void RequestLeaderboardsInfo(ReqLeaderboardsDel del)
        {
            var req = new ReqLeaderboardsInfo();
            // OnReceive and OnError cast their callback argument to ReqLeaderboardsDel for the
            // matching codes, so the delegate given here must be of that type.
            mTransManager.Send((int)CommType.REQ_LEADERBOARDS_INFO, req, del, false);
        }

        public void RequestLeaderboardInfo(string name, ReqLeaderboardDel del)
        {
            var req = new ReqLeaderboardInfo(name);
            mTransManager.Send((int)CommType.REQ_LEADERBOARD_INFO, req, del, false);
        }

        /// <summary>
        /// The entries of board ranked from start to end (asc: rank order ascending).
        /// </summary>
        public void RequestLeaderboardQueryRank(string board, bool includeProfile, bool asc, int start, int end, ReqLeaderboardEntitiesDel del)
        {
            var req = new ReqLeaderboardQueryRank(board, includeProfile, asc, start, end);
            mTransManager.Send((int)CommType.REQ_LEADERBOARD_QUERY_RANK, req, del, false);
        }

        /// <summary>
        /// The entries of board with scores from start to end.
        /// </summary>
        public void RequestLeaderboardQueryScore(string board, bool includeProfile, bool asc, int start, int end, ReqLeaderboardEntitiesDel del)
        {
            // Same shape as the rank query but sent under the score code, so start and end bound
            // scores rather than rank positions.
            var req = new ReqLeaderboardQueryScore(board, includeProfile, asc, start, end);
            mTransManager.Send((int)CommType.REQ_LEADERBOARD_QUERY_SCORE, req, del, false);
        }

        /// <summary>
        /// The entry of board under key (typically a player key as text).
        /// </summary>
        public void RequestLeaderboardEntityInfo(string board, string key, bool asc, bool includeProfile, ReqLeaderboardEntityDel del)
        {
            // Unlike the two query methods this one takes asc before includeProfile, matching
            // ReqLeaderboardEntityInfo's constructor; swapping two bool arguments still compiles,
            // so keep the order.
            var req = new ReqLeaderboardEntityInfo(board, key, asc, includeProfile);
            mTransManager.Send((int)CommType.REQ_LEADERBOARD_ENTITY_INFO, req, del, false);
        }

        //-------------------------------------------------------------//
        // Replies.
        //-------------------------------------------------------------//

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            // Codes outside 601 to 700 are reported as not handled here.
            if (!IsCommType(type))
            {
                return false;
            }

            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_LEADERBOARDS_INFO:
                    {
                        // Decoding runs before the null check, so a reply is read even when no
                        // callback waits, and its result is then dropped.
                        var rsp = TMemoryBuffer.DeSerialize<RspLeaderboardsInfo>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqLeaderboardsDel)callbackArgs)(rsp.Leaderboards, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_LEADERBOARD_INFO:
                    {
                        // If the reply lacks field 2, rsp.Leaderboard is null and is passed on as
                        // null.
                        var rsp = TMemoryBuffer.DeSerialize<RspLeaderboardInfo>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqLeaderboardDel)callbackArgs)(rsp.Leaderboard, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_LEADERBOARD_QUERY_RANK:
                    {
                        // Rank and score replies both use ReqLeaderboardEntitiesDel; a delegate of
                        // any other type makes this cast throw InvalidCastException.
                        var rsp = TMemoryBuffer.DeSerialize<RspLeaderboardQueryRank>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqLeaderboardEntitiesDel)callbackArgs)(rsp.Entities, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_LEADERBOARD_QUERY_SCORE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspLeaderboardQueryScore>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqLeaderboardEntitiesDel)callbackArgs)(rsp.Entities, rsp.Result);
                        }
                    }

                    break;
                case CommType.RSP_LEADERBOARD_ENTITY_INFO:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspLeaderboardEntityInfo>(proto);
                        if (callbackArgs != null)
                        {
                            ((ReqLeaderboardEntityDel)callbackArgs)(rsp.Entity, rsp.Result);
                        }
                    }

                    break;
                default:
                    // An in-range code with no case above is reported as not handled.
                    handled = false;
                    break;
            }

            return handled;
        }

        public void OnError(int type, object cb, Error err)
        {
            // Errors for foreign codes, or for requests sent without a callback, are dropped.
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            // Cases are request codes, unlike OnReceive's response codes, and each passes null
            // where the data would go.
            switch ((CommType)type)
            {
                case CommType.REQ_LEADERBOARDS_INFO:
                    ((ReqLeaderboardsDel)cb)(null, err);
                    break;
                case CommType.REQ_LEADERBOARD_INFO:
                    ((ReqLeaderboardDel)cb)(null, err);
                    break;
                case CommType.REQ_LEADERBOARD_QUERY_RANK:
                case CommType.REQ_LEADERBOARD_QUERY_SCORE:
                    ((ReqLeaderboardEntitiesDel)cb)(null, err);
                    break;
                case CommType.REQ_LEADERBOARD_ENTITY_INFO:
                    ((ReqLeaderboardEntityDel)cb)(null, err);
                    break;
                default:
                    // Any in-range code without a case here is only logged to Unity's console, and
                    // no callback is called.
                    UnityEngine.Debug.Log("Unhandled LeaderboardProtocol Error: " + (CommType)type);
                    break;
            }
        }

        /// <summary>
        /// True for 601 through 700 inclusive: 600 and 701 give false, 700 gives true.
        /// </summary>
        private static bool IsCommType(int commType)
        {
            return (commType >= 601)
            && (commType < 701);
        }
    }
}
