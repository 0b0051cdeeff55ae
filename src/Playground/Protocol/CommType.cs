// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

namespace Playground.Protocol
{
    // One range per protocol; every frame is offered to each protocol, which takes only its own range.
    public enum CommType
    {
        // Sys 1-100
        REQ_SYS_INFO = 1,
        /// <summary>
        /// Within each range a reply code is its request code plus one, so REQ_SYS_INFO 1 pairs
        /// with RSP_SYS_INFO 2; MSG_SYS_ERROR at 5 is a push with no request.
        /// </summary>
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
        /// <summary>
        /// 115 has no RSP partner and 116 is left unassigned, because a script message gets no
        /// reply; the game and group script messages at 305 and 407 leave the same gap.
        /// </summary>
        REQ_PLAYER_SCRIPT_MESSAGE = 115,
        REQ_PLAYER_SET_NAME = 117,
        RSP_PLAYER_SET_NAME = 118,
        /// <summary>
        /// Player pushes start at 151, leaving 101-150 to request and reply pairs; the game,
        /// mailbox, assets and area ranges also start their pushes at their base plus 50.
        /// </summary>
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
        /// <summary>
        /// Game.IsCommType accepts 301 up to but not including 401, so a game value added here must
        /// stay below 401 or the game protocol will not see it.
        /// </summary>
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
        /// <summary>
        /// Last member, so it has no trailing comma; a member added after it needs one here.
        /// </summary>
        MSG_AREA_DESTROY = 857

        // Presence 901-1000: no messages
    }
}
