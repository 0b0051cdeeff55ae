// Playground wire definitions, part 2: the game socket and chat socket messages
// (C# namespace Playground.Protocol). Re-made like Playground.thrift; each "// @cs" line names the
// C# file (under src/Playground/Protocol/) holding what follows.
//
// Game socket frame (Transport/ServiceManager.cs): TBinary header `byte 4, i16 CommType, byte
// flags [, i16 reqId]` (flags 0x80: reqId follows; a reply echoes the request's reqId, pushes
// carry none), then the struct of that CommType in TCompact. A request answered by a reply
// REQ_X is answered by RSP_X = REQ_X + 1; MSG_* are pushes. Every reply carries its outcome in an
// Error field (`Result`; `Results` in the Sys replies).
// Chat socket frame (Protocol/Chat.cs): TBinary `byte 2, i16 reqNum, i16 ChatType`, then the
// struct in TCompact; replies echo reqNum.
// `required` fields are the arguments of the struct's second constructor.

include "Playground.thrift"

namespace csharp Playground.Protocol

// @cs CommType.cs
// One range per protocol; every frame is offered to each protocol, which takes only its own range.
enum CommType
{
    // Sys 1-100
    REQ_SYS_INFO = 1,
    RSP_SYS_INFO = 2,
    REQ_SYS_CLOCK_SYNC = 3,
    RSP_SYS_CLOCK_SYNC = 4,
    MSG_SYS_ERROR = 5,

    // Player 101-200
    REQ_PLAYER_LOGIN = 101,
    RSP_PLAYER_LOGIN = 102,
    REQ_PLAYER_LOGOUT = 103,
    RSP_PLAYER_LOGOUT = 104,
    REQ_PLAYER_PROFILE = 105,
    RSP_PLAYER_PROFILE = 106,
    REQ_PLAYER_INFO = 107,
    RSP_PLAYER_INFO = 108,
    REQ_PLAYER_GROUP_JOIN = 109,
    RSP_PLAYER_GROUP_JOIN = 110,
    REQ_PLAYER_GROUP_LEAVE = 111,
    RSP_PLAYER_GROUP_LEAVE = 112,
    REQ_PLAYER_SCRIPT_REQUEST = 113,
    RSP_PLAYER_SCRIPT_REQUEST = 114,
    REQ_PLAYER_SCRIPT_MESSAGE = 115,
    REQ_PLAYER_SET_NAME = 117,
    RSP_PLAYER_SET_NAME = 118,
    MSG_PLAYER_UPDATE = 151,
    MSG_PLAYER_DISPATCH = 152,
    MSG_PLAYER_TERMINATE = 153,
    MSG_PLAYER_RESET = 154,
    MSG_PLAYER_GROUP_JOINED = 155,
    MSG_PLAYER_GROUP_LEFT = 156,

    // Chat 201-300
    REQ_CHAT_TOKEN = 201,
    RSP_CHAT_TOKEN = 202,

    // Game 301-400
    REQ_GAME_PROFILE = 301,
    RSP_GAME_PROFILE = 302,
    REQ_GAME_SCRIPT_REQUEST = 303,
    RSP_GAME_SCRIPT_REQUEST = 304,
    REQ_GAME_SCRIPT_MESSAGE = 305,
    MSG_GAME_SHUTTING_DOWN = 351,
    MSG_GAME_ANNOUNCEMENT = 352,
    MSG_GAME_DISPATCH = 353,
    MSG_GAME_UPDATE = 354,

    // Group 401-500
    REQ_GROUP_CREATE = 401,
    RSP_GROUP_CREATE = 402,
    REQ_GROUP_PROFILE = 403,
    RSP_GROUP_PROFILE = 404,
    REQ_GROUP_SCRIPT_REQUEST = 405,
    RSP_GROUP_SCRIPT_REQUEST = 406,
    REQ_GROUP_SCRIPT_MESSAGE = 407,
    REQ_GROUP_REGISTER = 409,
    RSP_GROUP_REGISTER = 410,
    REQ_GROUP_SYNC = 411,
    RSP_GROUP_SYNC = 412,
    REQ_GROUP_UNREGISTER = 413,
    RSP_GROUP_UNREGISTER = 414,

    // Mailbox 501-600
    REQ_MAILBOX_LOAD = 501,
    RSP_MAILBOX_LOAD = 502,
    REQ_MAILBOX_BODY = 503,
    RSP_MAILBOX_BODY = 504,
    REQ_MAILBOX_SEND = 505,
    RSP_MAILBOX_SEND = 506,
    REQ_MAILBOX_DELETE = 507,
    RSP_MAILBOX_DELETE = 508,
    REQ_MAILBOX_EXECUTE = 509,
    RSP_MAILBOX_EXECUTE = 510,
    MSG_MAIL_RECEIVED = 551,
    MSG_MAIL_EXPIRED = 552,
    MSG_MAIL_DELETED = 553,

    // Leaderboard 601-700
    REQ_LEADERBOARDS_INFO = 601,
    RSP_LEADERBOARDS_INFO = 602,
    REQ_LEADERBOARD_INFO = 603,
    RSP_LEADERBOARD_INFO = 604,
    REQ_LEADERBOARD_QUERY_RANK = 605,
    RSP_LEADERBOARD_QUERY_RANK = 606,
    REQ_LEADERBOARD_QUERY_SCORE = 607,
    RSP_LEADERBOARD_QUERY_SCORE = 608,
    REQ_LEADERBOARD_ENTITY_INFO = 609,
    RSP_LEADERBOARD_ENTITY_INFO = 610,

    // Assets 701-800
    REQ_ASSETS_PACKAGE = 701,
    RSP_ASSETS_PACKAGE = 702,
    MSG_ASSETS_PACKAGE_UPDATE = 751,

    // Area 801-900 (pushes only)
    MSG_AREA_UPDATE = 851,
    MSG_AREA_DISPATCH = 852,
    MSG_AREA_ENTITY_ENTER = 853,
    MSG_AREA_ENTITY_EXIT = 854,
    MSG_AREA_ENTITY_UPDATE = 855,
    MSG_AREA_ENTITY_MOVE = 856,
    MSG_AREA_DESTROY = 857

    // Presence 901-1000: no messages
}

// @cs SysTypes.cs
struct ReqSysInfo
{
}

struct RspSysInfo
{
    1: string Vsn,
    2: Playground.Error Results
}

struct ReqSysClockSync
{
    // the client's estimate of server time, ms since 1970 UTC
    1: required i64 Time
}

struct RspSysClockSync
{
    // server time minus Time, ms
    1: i64 Delta
}

struct MsgSysError
{
    1: string Data,
    2: Playground.Error Results
}

struct ReqChatToken
{
}

struct RspChatToken
{
    1: string ChatIP,
    2: i64 Token,
    3: Playground.Error Results
}

// @cs ChatTypes.cs
// Chat socket message types (sent as i16).
enum ChatType
{
    CHAT_REQ_PING = 1,
    CHAT_REQ_LOGIN = 2,
    CHAT_REQ_LOGOUT = 3,
    CHAT_REQ_CHANNEL_JOIN = 4,
    CHAT_REQ_CHANNEL_LEAVE = 5,
    CHAT_REQ_CHANNEL_MEMBERS = 6,
    CHAT_REQ_CHANNEL_MESSAGES = 7,
    CHAT_REQ_CHANNEL_SEND_MESSAGE = 8,
    CHAT_REQ_PRIVATE_MESSAGES = 9,
    CHAT_REQ_PRIVATE_MESSAGES_FROM_PLAYER = 10,
    CHAT_REQ_PRIVATE_SEND_MESSAGE = 11,
    CHAT_REQ_COMMAND = 12,
    CHAT_PONG = 101,
    CHAT_RSP_LOGIN = 102,
    CHAT_RSP_LOGOUT = 103,
    CHAT_RSP_CHANNEL_JOIN = 104,
    CHAT_RSP_CHANNEL_LEAVE = 105,
    CHAT_RSP_CHANNEL_MEMBERS = 106,
    CHAT_RSP_CHANNEL_MESSAGES = 107,
    CHAT_RSP_CHANNEL_SEND_MESSAGE = 108,
    CHAT_RSP_PRIVATE_MESSAGES = 109,
    CHAT_RSP_PRIVATE_MESSAGES_FROM_PLAYER = 110,
    CHAT_RSP_PRIVATE_SEND_MESSAGE = 111,
    CHAT_RSP_COMMAND = 112,
    CHAT_MSG_CHANNEL_JOIN = 201,
    CHAT_MSG_CHANNEL_LEAVE = 202,
    CHAT_MSG_CHANNEL_MESSAGES = 203,
    CHAT_MSG_PRIVATE_MESSAGES = 204
}

// What Protocol.Chat raises to its listeners (not on the wire).
enum ChatEvent
{
    ROOM_JOIN = 1,
    ROOM_EXIT = 2,
    CHANNEL_JOIN = 3,
    CHANNEL_EXIT = 4,
    ROOM_MESSAGE = 5,
    CHANNEL_MESSAGE = 6,
    PRIVATE_MESSAGE = 7
}

struct ChatChannelMessage
{
    1: i64 GKey,
    2: i64 PKey,
    3: string PName,
    4: string Channel,
    5: string Text,
    6: binary Data,
    7: i64 Timestamp,
    8: i64 Expires,
    9: bool IsRoom
}

struct ChatPrivateMessage
{
    1: i64 GKey,
    2: i64 PKeySender,
    3: i64 PKeyReceiver,
    4: string PNameSender,
    5: string Text,
    6: binary Data,
    7: i64 Timestamp,
    8: i64 Expires
}

struct ChatPing
{
    1: required i64 GKey,
    2: required i64 PKey
}

struct ChatReqLogin
{
    1: required i64 GKey,
    2: required i64 PKey
}

struct ChatReqLogout
{
    1: required i64 GKey,
    2: required i64 PKey
}

// also the body of CHAT_REQ_CHANNEL_MEMBERS (Channel only)
struct ChatReqChannelJoin
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: string PName,
    4: string Channel
}

struct ChatReqChannelLeave
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: string Channel
}

struct ChatReqChannelMessages
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: string Channel,
    4: i64 Start,
    5: i32 Amount
}

struct ChatReqPrivateMessages
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: i64 Start
}

struct ChatReqPrivateMessagesFromPlayer
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: i64 PKeySender,
    4: i64 Start
}

struct ChatReqChannelSendMessage
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: ChatChannelMessage Msg
}

struct ChatReqPrivateSendMessage
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: ChatPrivateMessage Msg
}

struct ChatReqCommand
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: string Command,
    4: map<string, string> Parameters
}

struct ChatPong
{
    1: Playground.Error Result
}

struct ChatRspLogin
{
    1: Playground.Error Result
}

struct ChatRspLogout
{
    1: Playground.Error Result
}

struct ChatRspChannelJoin
{
    1: Playground.Error Result
}

struct ChatRspChannelLeave
{
    1: Playground.Error Result
}

struct ChatRspChannelMembers
{
    1: Playground.Error Result,
    2: list<i64> PKeys,
    3: list<string> PNames
}

struct ChatRspChannelMessages
{
    1: Playground.Error Result,
    2: list<ChatChannelMessage> Messages
}

struct ChatRspChannelSendMessage
{
    1: Playground.Error Result
}

struct ChatRspPrivateMessages
{
    1: Playground.Error Result,
    2: list<ChatPrivateMessage> Messages
}

struct ChatRspPrivateMessagesFromPlayer
{
    1: Playground.Error Result,
    2: list<ChatPrivateMessage> Messages
}

struct ChatRspPrivateSendMessage
{
    1: Playground.Error Result
}

struct ChatRspCommand
{
    1: Playground.Error Result
}

struct ChatMsgChannelJoin
{
    1: string Channel,
    2: i64 PKey,
    3: string PName,
    4: bool IsRoom
}

struct ChatMsgChannelLeave
{
    1: string Channel,
    2: i64 PKey,
    3: string PName,
    4: bool IsRoom
}

struct ChatMsgChannelMessages
{
    1: list<ChatChannelMessage> Messages
}

struct ChatMsgPrivateMessages
{
    1: list<ChatPrivateMessage> Messages
}

// @cs PlayerTypes.cs
struct ReqPlayerLogin
{
    1: required i64 GKey,
    2: required i64 PKey,
    3: required string Token,
    // account name or Google Play id
    4: required string AccountKey
}

struct RspPlayerLogin
{
    1: Playground.Error Result,
    // server time, ms since 1970 UTC
    2: i64 RemoteTime,
    3: Playground.PayloadPlayer Player,
    4: Playground.InfoMailbox Mailbox
}

struct ReqPlayerLogout
{
    1: required string Token
}

struct RspPlayerLogout
{
    1: Playground.Error Result
}

// one profile of a player, by type ("public")
struct ReqPlayerProfile
{
    1: required i64 PKey,
    2: required string Type
}

struct RspPlayerProfile
{
    1: Playground.Error Result,
    2: binary Profile
}

// the whole player record
struct ReqPlayerInfo
{
    1: required i64 PKey
}

struct RspPlayerInfo
{
    1: Playground.Error Result,
    2: Playground.PayloadPlayer Player
}

struct ReqPlayerGroupJoin
{
    1: required string Name,
    2: required binary Data
}

struct RspPlayerGroupJoin
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadPlayer Player,
    4: binary Data
}

struct ReqPlayerGroupLeave
{
    1: required string Name,
    2: required binary Data
}

struct RspPlayerGroupLeave
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadPlayer Player,
    4: binary Data
}

struct ReqPlayerScriptRequest
{
    1: required string Type,
    2: required binary Data
}

// Player: the player record after the script ran (may be absent)
struct RspPlayerScriptRequest
{
    1: Playground.Error Result,
    2: string Type,
    3: binary Data,
    4: Playground.PayloadPlayer Player
}

// no reply
struct ReqPlayerScriptMessage
{
    1: required string Type,
    2: required binary Data
}

struct ReqPlayerSetName
{
    1: required string Name
}

struct RspPlayerSetName
{
    1: Playground.Error Result
}

struct MsgPlayerUpdate
{
    1: Playground.PayloadPlayer Player
}

struct MsgPlayerDispatch
{
    1: string Type,
    2: binary Data
}

struct MsgPlayerTerminate
{
    1: string Reason
}

struct MsgPlayerReset
{
    1: Playground.PayloadPlayer Player
}

struct MsgPlayerGroupJoined
{
    1: string Name,
    2: i64 PKey,
    3: string PName
}

struct MsgPlayerGroupLeft
{
    1: string Name,
    2: i64 PKey,
    3: string PName
}

// @cs GameTypes.cs
struct ReqGameProfile
{
    1: required string Type
}

struct RspGameProfile
{
    1: Playground.Error Result,
    2: Playground.InfoGame Game,
    3: binary Profile
}

struct ReqGameScriptRequest
{
    1: required string Type,
    2: required binary Data
}

struct RspGameScriptRequest
{
    1: Playground.Error Result,
    2: string Type,
    3: binary Data,
    4: Playground.InfoGame Game,
    5: binary Profile
}

// no reply
struct ReqGameScriptMessage
{
    1: required string Type,
    2: required binary Data
}

struct MsgGameShuttingDown
{
    1: string Message,
    // ms left before shutdown
    2: i64 Time
}

struct MsgGameAnnouncement
{
    1: string Message
}

struct MsgGameDispatch
{
    1: string Type,
    2: binary Data
}

struct MsgGameUpdate
{
    1: Playground.InfoGame Game,
    2: binary Profile
}

// @cs GroupTypes.cs
struct ReqGroupCreate
{
    1: required string Name,
    2: required string Type,
    3: required binary Data
}

struct RspGroupCreate
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadPlayer Player,
    4: binary Data
}

struct ReqGroupProfile
{
    1: required string Name,
    2: required string Type
}

struct RspGroupProfile
{
    1: Playground.Error Result,
    2: binary Profile
}

struct ReqGroupScriptRequest
{
    1: required string Name,
    2: required string Type,
    3: required binary Data
}

struct RspGroupScriptRequest
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadGroup Group,
    4: string Type,
    5: binary Data
}

// no reply
struct ReqGroupScriptMessage
{
    1: required string Name,
    2: required string Type,
    3: required binary Data
}

struct ReqGroupRegister
{
    1: required string Name
}

struct RspGroupRegister
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadGroup Group
}

struct ReqGroupSync
{
    1: required string Name
}

struct RspGroupSync
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadGroup Group
}

struct ReqGroupUnregister
{
    1: required string Name
}

struct RspGroupUnregister
{
    1: Playground.Error Result,
    2: string Name,
    3: Playground.PayloadGroup Group
}

// @cs MailboxTypes.cs
struct ReqMailboxLoad
{
}

struct RspMailboxLoad
{
    1: Playground.Error Result,
    2: Playground.InfoMailbox Mailbox
}

struct ReqMailboxBody
{
    1: required i64 MailKey
}

struct RspMailboxBody
{
    1: Playground.Error Result,
    2: string Message,
    3: binary Data
}

struct ReqMailboxSend
{
    1: required i64 To,
    2: required string Title,
    3: required string Message,
    4: required binary Data,
    // hours
    5: required i32 Expires,
    6: required list<string> Tags
}

struct RspMailboxSend
{
    1: Playground.Error Result
}

struct ReqMailboxDelete
{
    1: required i64 MailKey
}

struct RspMailboxDelete
{
    1: Playground.Error Result
}

struct ReqMailboxExecute
{
    1: required i64 MailKey,
    2: required binary Data
}

struct RspMailboxExecute
{
    1: Playground.Error Result,
    2: Playground.PayloadPlayer Player,
    3: binary Results
}

struct MsgMailReceived
{
    1: Playground.InfoMailHead Mail
}

struct MsgMailExpired
{
    1: i64 MailKey
}

struct MsgMailDeleted
{
    1: i64 MailKey
}

// @cs LeaderboardTypes.cs
struct ReqLeaderboardsInfo
{
}

struct RspLeaderboardsInfo
{
    1: Playground.Error Result,
    2: list<Playground.InfoLeaderboard> Leaderboards
}

struct ReqLeaderboardInfo
{
    1: required string Name
}

struct RspLeaderboardInfo
{
    1: Playground.Error Result,
    2: Playground.InfoLeaderboard Leaderboard
}

// ranks from Start to End
struct ReqLeaderboardQueryRank
{
    1: required string Name,
    2: required bool IncludeProfile,
    3: required bool Asc,
    4: required i32 Start,
    5: required i32 End
}

struct RspLeaderboardQueryRank
{
    1: Playground.Error Result,
    2: list<Playground.LeaderboardEntity> Entities
}

// scores from Start to End
struct ReqLeaderboardQueryScore
{
    1: required string Name,
    2: required bool IncludeProfile,
    3: required bool Asc,
    4: required i32 Start,
    5: required i32 End
}

struct RspLeaderboardQueryScore
{
    1: Playground.Error Result,
    2: list<Playground.LeaderboardEntity> Entities
}

struct ReqLeaderboardEntityInfo
{
    1: required string Name,
    2: required string Key,
    3: required bool Asc,
    4: required bool IncludeProfile
}

struct RspLeaderboardEntityInfo
{
    1: Playground.Error Result,
    2: Playground.LeaderboardEntity Entity
}

// @cs AssetsTypes.cs
struct ReqAssetsPackage
{
    1: required string Package
}

// Assets: asset name -> raw bytes
struct RspAssetsPackage
{
    1: Playground.Error Result,
    2: string Package,
    3: map<string, binary> Assets
}

struct MsgAssetsPackageUpdate
{
    1: string Package
}

// @cs AreaTypes.cs
struct MsgAreaUpdate
{
    1: string Name,
    2: Playground.PayloadArea Area
}

struct MsgAreaDispatch
{
    1: string Name,
    2: string Type,
    3: binary Data
}

struct MsgAreaEntityEnter
{
    1: string Name,
    2: i32 Layer,
    3: Playground.AreaEntity Entity
}

struct MsgAreaEntityExit
{
    1: string Name,
    2: i32 Layer,
    3: Playground.AreaEntity Entity
}

struct MsgAreaEntityUpdate
{
    1: string Name,
    2: i32 Layer,
    3: Playground.AreaEntity Entity
}

struct MsgAreaEntityMove
{
    1: string Name,
    2: i32 Layer,
    3: binary Source,
    4: Playground.AreaEntity Entity
}

struct MsgAreaDestroy
{
    1: string Name
}
