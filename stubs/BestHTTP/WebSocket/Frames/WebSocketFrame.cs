// Stand-in for BestHTTP (BestHTTP.WebSocket.Frames.WebSocketFrame): one frame to send on a WebSocket.
namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame
    {
        public WebSocketFrame(WebSocket webSocket, WebSocketFrameTypes type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public WebSocketFrameTypes Type { get; }

        public byte[] Data { get; }
    }
}
