// Stand-in for the game's backend server: the game socket /fe/game, its frames and the answer to each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MsgPack;
using Playground;
using Playground.Protocol;
using Thrift.Protocol;
using Thrift.Transport;

namespace PlaygroundServer
{
    /// <summary>
    /// One connection. A frame is a TBinary header (sbyte 4, i16 CommType, byte flags, and an i16
    /// request id when flags has 0x80) followed by the TCompact struct of that CommType. A request
    /// REQ_X is answered with RSP_X = REQ_X + 1 carrying the same request id; pushes carry none.
    /// Everything but sys requests and login waits for a login on this connection.
    /// </summary>
    public class GameSocket
    {
        private const sbyte k_protocol = 4;

        private readonly Store m_store;
        private readonly Scripts m_scripts;
        private readonly List<byte[]> m_pushes = new List<byte[]>();
        private PlayerRecord m_player;

        private GameSocket(Store store)
        {
            m_store = store;
            m_scripts = new Scripts(store);
        }

        public static async Task Handle(HttpContext context, Store store)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            WebSocket socket = await context.WebSockets.AcceptWebSocketAsync(context.WebSockets.WebSocketRequestedProtocols.FirstOrDefault());
            CancellationToken stopping = context.RequestServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;
            GameSocket connection = new GameSocket(store);
            byte[] buffer = new byte[64 * 1024];
            MemoryStream message = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult received = await socket.ReceiveAsync(buffer, stopping);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, stopping);
                        break;
                    }
                    message.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                    {
                        continue;
                    }
                    List<byte[]> frames;
                    lock (store)
                    {
                        frames = connection.Receive(message.ToArray());
                    }
                    message.SetLength(0);
                    foreach (byte[] frame in frames)
                    {
                        await socket.SendAsync(frame, WebSocketMessageType.Binary, true, stopping);
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is WebSocketException)
            {
                socket.Abort();
            }
        }

        /// <summary>The frames to send back for one received frame: the reply (if any), then pushes.</summary>
        private List<byte[]> Receive(byte[] data)
        {
            TMemoryBuffer buffer = new TMemoryBuffer(data);
            TBinaryProtocol header = new TBinaryProtocol(buffer);
            sbyte protocol = header.ReadByte();
            CommType type = (CommType)header.ReadI16();
            bool hasId = (header.ReadByte() & 0x80) != 0;
            short reqId = hasId ? header.ReadI16() : (short)0;

            List<byte[]> frames = new List<byte[]>();
            if (protocol != k_protocol)
            {
                Console.WriteLine("[PlaygroundServer] frame of protocol " + protocol + " ignored");
                return frames;
            }
            TBase reply;
            try
            {
                reply = Answer(type, new TCompactProtocol(new TMemoryBuffer(data, buffer.Offset())));
            }
            catch (Exception e)
            {
                Console.WriteLine("[PlaygroundServer] " + type + " failed: " + e);
                reply = null;
            }
            if (reply != null)
            {
                frames.Add(Frame((int)type + 1, hasId, reqId, reply));
            }
            frames.AddRange(m_pushes);
            m_pushes.Clear();
            return frames;
        }

        private static byte[] Frame(int type, bool hasId, short reqId, TBase body)
        {
            TMemoryBuffer buffer = new TMemoryBuffer();
            TBinaryProtocol header = new TBinaryProtocol(buffer);
            header.WriteByte(k_protocol);
            header.WriteI16((short)type);
            header.WriteByte(hasId ? unchecked((sbyte)0x80) : (sbyte)0);
            if (hasId)
            {
                header.WriteI16(reqId);
            }
            body.Write(new TCompactProtocol(buffer));
            return buffer.GetBuffer();
        }

        private static T Read<T>(TProtocol body) where T : TBase, new()
        {
            return TMemoryBuffer.DeSerialize<T>(body);
        }

        private TBase Answer(CommType type, TProtocol body)
        {
            switch (type)
            {
                case CommType.REQ_SYS_INFO:
                    return new RspSysInfo { Vsn = "1", Results = Error.OK };
                case CommType.REQ_SYS_CLOCK_SYNC:
                    return new RspSysClockSync { Delta = Store.Now() - Read<ReqSysClockSync>(body).Time };
                case CommType.REQ_PLAYER_LOGIN:
                    return Login(Read<ReqPlayerLogin>(body));
            }
            if (m_player == null)
            {
                Console.WriteLine("[PlaygroundServer] " + type + " before login ignored");
                return null;
            }
            switch (type)
            {
                // Player
                case CommType.REQ_PLAYER_LOGOUT:
                    m_player = null;
                    return new RspPlayerLogout { Result = Error.OK };
                case CommType.REQ_PLAYER_PROFILE:
                {
                    PlayerRecord player;
                    return m_store.Players.TryGetValue(Read<ReqPlayerProfile>(body).PKey, out player)
                        ? new RspPlayerProfile { Result = Error.OK, Profile = Store.Pack(new MessagePackObject(player.Profile)) }
                        : new RspPlayerProfile { Result = Error.NOT_FOUND };
                }
                case CommType.REQ_PLAYER_INFO:
                {
                    PlayerRecord player;
                    return m_store.Players.TryGetValue(Read<ReqPlayerInfo>(body).PKey, out player)
                        ? new RspPlayerInfo { Result = Error.OK, Player = m_store.Payload(player) }
                        : new RspPlayerInfo { Result = Error.NOT_FOUND };
                }
                // Groups are not kept.
                case CommType.REQ_PLAYER_GROUP_JOIN:
                    return new RspPlayerGroupJoin { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqPlayerGroupJoin>(body).Name };
                case CommType.REQ_PLAYER_GROUP_LEAVE:
                    return new RspPlayerGroupLeave { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqPlayerGroupLeave>(body).Name };
                case CommType.REQ_PLAYER_SCRIPT_REQUEST:
                {
                    ReqPlayerScriptRequest request = Read<ReqPlayerScriptRequest>(body);
                    Error result;
                    MessagePackObjectDictionary reply = m_scripts.Request(m_player, request.Type, Store.UnpackMap(request.Data), out result);
                    Console.WriteLine("[PlaygroundServer] script request " + request.Type + " -> " + result + ", success " + reply["success"]);
                    return new RspPlayerScriptRequest { Result = result, Type = request.Type, Data = Store.Pack(new MessagePackObject(reply)), Player = m_store.Payload(m_player) };
                }
                case CommType.REQ_PLAYER_SCRIPT_MESSAGE:
                {
                    ReqPlayerScriptMessage message = Read<ReqPlayerScriptMessage>(body);
                    Console.WriteLine("[PlaygroundServer] script message " + message.Type);
                    if (m_scripts.Message(m_player, message.Type, Store.UnpackMap(message.Data)))
                    {
                        m_pushes.Add(Frame((int)CommType.MSG_PLAYER_UPDATE, false, 0, new MsgPlayerUpdate { Player = m_store.Payload(m_player) }));
                    }
                    return null;
                }
                case CommType.REQ_PLAYER_SET_NAME:
                    m_player.Name = Read<ReqPlayerSetName>(body).Name;
                    return new RspPlayerSetName { Result = Error.OK };

                // Game: an empty public profile, script requests answered with an empty envelope.
                case CommType.REQ_GAME_PROFILE:
                    Read<ReqGameProfile>(body);
                    return new RspGameProfile { Result = Error.OK, Game = new InfoGame { GKey = Store.GKey }, Profile = Store.Pack(new MessagePackObject(new MessagePackObjectDictionary())) };
                case CommType.REQ_GAME_SCRIPT_REQUEST:
                    return new RspGameScriptRequest
                    {
                        Result = Error.OK,
                        Type = Read<ReqGameScriptRequest>(body).Type,
                        Data = Store.Pack(new MessagePackObject(Scripts.Envelope(true, MessagePackObject.Nil, "ok"))),
                        Game = new InfoGame { GKey = Store.GKey },
                        Profile = Store.Pack(new MessagePackObject(new MessagePackObjectDictionary())),
                    };
                case CommType.REQ_GAME_SCRIPT_MESSAGE:
                    return null;

                case CommType.REQ_GROUP_CREATE:
                    return new RspGroupCreate { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqGroupCreate>(body).Name };
                case CommType.REQ_GROUP_PROFILE:
                    return new RspGroupProfile { Result = Error.GROUP_DOES_NOT_EXISTS };
                case CommType.REQ_GROUP_SCRIPT_REQUEST:
                    return new RspGroupScriptRequest { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqGroupScriptRequest>(body).Name };
                case CommType.REQ_GROUP_SCRIPT_MESSAGE:
                    return null;
                case CommType.REQ_GROUP_REGISTER:
                    return new RspGroupRegister { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqGroupRegister>(body).Name };
                case CommType.REQ_GROUP_SYNC:
                    return new RspGroupSync { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqGroupSync>(body).Name };
                case CommType.REQ_GROUP_UNREGISTER:
                    return new RspGroupUnregister { Result = Error.GROUP_DOES_NOT_EXISTS, Name = Read<ReqGroupUnregister>(body).Name };

                // Mailbox: always empty; sent mail is not kept.
                case CommType.REQ_MAILBOX_LOAD:
                    return new RspMailboxLoad { Result = Error.OK, Mailbox = new InfoMailbox { Mail = new List<InfoMailHead>() } };
                case CommType.REQ_MAILBOX_BODY:
                    return new RspMailboxBody { Result = Error.NOT_FOUND };
                case CommType.REQ_MAILBOX_SEND:
                    return new RspMailboxSend { Result = Error.OK };
                case CommType.REQ_MAILBOX_DELETE:
                    return new RspMailboxDelete { Result = Error.NOT_FOUND };
                case CommType.REQ_MAILBOX_EXECUTE:
                    return new RspMailboxExecute { Result = Error.NOT_FOUND };

                // Leaderboards, from the scores the script requests report.
                case CommType.REQ_LEADERBOARDS_INFO:
                    return new RspLeaderboardsInfo { Result = Error.OK, Leaderboards = m_store.Boards.Keys.Select(name => new InfoLeaderboard { Name = name }).ToList() };
                case CommType.REQ_LEADERBOARD_INFO:
                {
                    string name = Read<ReqLeaderboardInfo>(body).Name;
                    return m_store.Boards.ContainsKey(name)
                        ? new RspLeaderboardInfo { Result = Error.OK, Leaderboard = new InfoLeaderboard { Name = name } }
                        : new RspLeaderboardInfo { Result = Error.NOT_FOUND };
                }
                case CommType.REQ_LEADERBOARD_QUERY_RANK:
                {
                    ReqLeaderboardQueryRank query = Read<ReqLeaderboardQueryRank>(body);
                    return new RspLeaderboardQueryRank { Result = Error.OK, Entities = Entities(query.Name, query.Asc, query.IncludeProfile, e => e.Rank >= query.Start && e.Rank <= query.End) };
                }
                case CommType.REQ_LEADERBOARD_QUERY_SCORE:
                {
                    ReqLeaderboardQueryScore query = Read<ReqLeaderboardQueryScore>(body);
                    return new RspLeaderboardQueryScore { Result = Error.OK, Entities = Entities(query.Name, query.Asc, query.IncludeProfile, e => e.Score >= query.Start && e.Score <= query.End) };
                }
                case CommType.REQ_LEADERBOARD_ENTITY_INFO:
                {
                    ReqLeaderboardEntityInfo query = Read<ReqLeaderboardEntityInfo>(body);
                    LeaderboardEntity entity = Entities(query.Name, query.Asc, query.IncludeProfile, e => e.PKey.ToString() == query.Key).FirstOrDefault();
                    return entity != null ? new RspLeaderboardEntityInfo { Result = Error.OK, Entity = entity } : new RspLeaderboardEntityInfo { Result = Error.NOT_FOUND };
                }

                // Assets: Data/<package>/*.json.
                case CommType.REQ_ASSETS_PACKAGE:
                {
                    string package = Read<ReqAssetsPackage>(body).Package;
                    Dictionary<string, byte[]> assets = m_store.Package(package);
                    return new RspAssetsPackage { Result = assets != null ? Error.OK : Error.NOT_FOUND, Package = package, Assets = assets };
                }
                default:
                    Console.WriteLine("[PlaygroundServer] " + type + " not answered");
                    return null;
            }
        }

        private TBase Login(ReqPlayerLogin request)
        {
            Account account = m_store.Accounts.Values.FirstOrDefault(a => a.PKey == request.PKey && a.Token == request.Token);
            if (account == null)
            {
                Console.WriteLine("[PlaygroundServer] login of " + request.PKey + " refused: unknown token");
                return new RspPlayerLogin { Result = Error.INVALID_TOKEN };
            }
            m_player = m_store.Players[account.PKey];
            m_store.OnLogin(m_player);
            Console.WriteLine("[PlaygroundServer] login of player " + m_player.PKey + " (account " + account.Name + ")");
            return new RspPlayerLogin
            {
                Result = Error.OK,
                RemoteTime = Store.Now(),
                Player = m_store.Payload(m_player),
                Mailbox = new InfoMailbox { Mail = new List<InfoMailHead>() },
            };
        }

        private List<LeaderboardEntity> Entities(string board, bool asc, bool includeProfile, Func<(long PKey, long Score, int Rank), bool> pick)
        {
            return m_store.Ranked(board, asc).Where(pick).Select(e => new LeaderboardEntity
            {
                IKey = e.PKey,
                Rank = e.Rank,
                Score = (int)Math.Min(e.Score, int.MaxValue),
                Profile = includeProfile ? Store.Pack(new MessagePackObject(m_store.Players[e.PKey].Profile)) : null,
            }).ToList();
        }
    }
}
