// Playground wire definitions, part 1: the root types (C# namespace Playground).
// The server's own IDL is lost; these definitions are re-made from what the SDK and the game read
// and write. The C# types follow them field for field, in the style of the Thrift 0.9 C#
// compiler; each "// @cs" line names the C# file (under src/Playground/) holding what follows.
// Game data (props, profiles, script payloads) stays MsgPack bytes in `binary` fields.

namespace csharp Playground

// @cs Error.cs
// Result codes. NONE, OK and NET_CONN_OK are one value: transports answer NONE, callers test OK.
enum Error
{
    NONE = 0,
    OK = 0,
    NET_CONN_OK = 0,
    ACCOUNT_ALREADY_ASSIGNED = 1,
    ACCOUNT_EMPTY = 2,
    ACCOUNT_INVALID_CREDENTIALS = 3,
    ACCOUNT_USERNAME_TAKEN = 4,
    CLIENT_OUT_OF_DATE = 5,
    EXCEPTION = 6,
    FORCE_RELOGIN = 7,
    GAME_SERVER_UNAVAILABLE = 8,
    GENERIC = 9,
    GROUP_DOES_NOT_EXISTS = 10,
    INTERNAL_SERVER = 11,
    INVALID_ACCOUNT = 12,
    INVALID_ACCOUNT_TYPE = 13,
    INVALID_AUTH_DATA = 14,
    INVALID_AUTH_FORMAT = 15,
    INVALID_AUTH_TYPE = 16,
    INVALID_DATA = 17,
    INVALID_IMPL = 18,
    INVALID_JSON = 19,
    INVALID_KEY = 20,
    INVALID_STATE = 21,
    INVALID_TOKEN = 22,
    LOCAL_GAMECENTER_AUTH_FAILED = 23,
    LOCAL_GAMECENTER_AUTH_TIMEOUT = 24,
    LOCAL_GAMECENTER_AUTH_TOKEN_FAILED = 25,
    LOCAL_GOOGLE_PLAY_AUTH_FAILED = 26,
    NET_CONN_ALREADY_OPENED = 27,
    NET_CONN_CLOSED_BY_PEER = 28,
    NET_CONN_DISCONNECT = 29,
    NET_CONN_EXCEPTION = 30,
    NET_CONN_FAILED = 31,
    NET_CONN_NOT_OPENED = 32,
    NET_DISCONNECT_OTHER_DEVICE = 33,
    NET_DOWNLOAD_FAILED = 34,
    NET_FILE_INFO_FAILED = 35,
    NET_FILE_INVALID = 36,
    NET_GENERIC = 37,
    NET_NO_CONN = 38,
    NET_RECONN_FAILED = 39,
    NET_UNKNOWN = 40,
    NOT_FOUND = 41,
    NULL_DATA = 42,
    PLAYER_CREATE_EXCEPTION = 43,
    PLAYER_LOGIN_EXCEPTION = 44,
    PLAYER_LOGIN_FAILED = 45,
    PLAYER_LOGOUT_FAILED = 46,
    PLAYER_SCRIPT_REJECTED = 47,
    PROVIDER_MISMATCH = 48,
    REQ_TIMEOUT = 49,
    SCRIPT_EXCEPTION = 50,
    SDK_PROTOCOL_OUT_OF_DATE = 51,
    STORAGE_FAILURE = 52,
    UNEXPECTED_KEY = 53
}

// @cs Types.cs
enum GroupMode
{
    OPEN = 0,
    CLOSED = 1
}

struct InfoPlayer
{
    1: string Name,
    2: i64 PKey,
    3: i32 Rank,
    // premium currency
    4: i32 Meta
}

struct PayloadPlayer
{
    1: InfoPlayer Base,
    2: binary Props,
    3: binary Profile,
    4: list<string> Groups,
    5: list<string> Areas
}

struct InfoGame
{
    1: i64 GKey
}

struct InfoGroup
{
    1: string Name,
    2: list<i64> Members,
    3: i32 Rank,
    4: string Status,
    5: string Type,
    6: GroupMode Mode
}

struct PayloadGroup
{
    1: InfoGroup Base,
    2: binary Profile,
    3: binary Props
}

struct InfoMailHead
{
    1: i64 MailKey,
    2: string Title,
    3: list<string> Tags
}

struct InfoMailbox
{
    1: list<InfoMailHead> Mail
}

struct InfoLeaderboard
{
    1: string Name
}

struct LeaderboardEntity
{
    1: i64 IKey,
    2: i32 Rank,
    3: i32 Score,
    4: binary Profile
}

struct PayloadArea
{
    1: string Name,
    2: binary Props
}

struct AreaEntity
{
    1: i64 Key,
    2: binary Location,
    3: binary Data
}
