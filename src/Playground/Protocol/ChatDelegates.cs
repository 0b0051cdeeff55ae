/*
 * Callback shapes that deliver chat message or player arrays with an Error result.
 */
namespace Playground.Protocol
{
    public delegate void ReqChatMsgsDel(ChatMsg[] messages, Error err);

    public delegate void ReqChatPlayersDel(ChatPlayer[] players, Error err);
}
