/*
 * Defines the numeric codes for chat message kinds, chat requests and chat responses. Each
 * response code reuses the number of the request it answers, so a response type can be matched to
 * its request type by value.
 */
using System.CodeDom.Compiler;

namespace Playground.Protocol
{
    public enum ChatMsgType
    {
        PM = 101,
        CM = 102,
        RM = 103,

        ROOM_JOIN = 104,
        ROOM_LEAVE = 105,
    }


    public enum ChatReqType
    {
        LOGIN = 1,
        LOGOUT = 2,

        SEND_PM = 3,
        SEND_CM = 4,
        SEND_RM = 5,

        GET_PM = 6,
        GET_CM = 7,
        GET_RM = 8,

        ROOM_JOIN = 9,
        ROOM_LEAVE = 10,
        ROOM_MEMBERS = 11,

        CHANNEL_MEMBERS = 12,
        GET_PM_FROM = 13,
    }


    /// <summary>
    /// Only requests that get a reply have a code here, so there are no entries for 2 through 5.
    /// </summary>
    public enum ChatRspType
    {
        LOGIN = 1,

        GET_PM = 6,
        GET_CM = 7,
        GET_RM = 8,

        ROOM_JOIN = 9,
        ROOM_LEAVE = 10,
        ROOM_MEMBERS = 11,

        CHANNEL_MEMBERS = 12,
        GET_PM_FROM = 13,
    }
}
