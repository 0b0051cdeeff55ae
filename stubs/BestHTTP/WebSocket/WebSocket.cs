// Stand-in for BestHTTP (BestHTTP.WebSocket.WebSocket): a WebSocket client over ClientWebSocket; its events are raised
// on the Unity main thread.
using System;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        private readonly Uri m_Uri;
        private readonly string m_Origin;
        private readonly string m_Protocol;
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private readonly object m_SendLock = new object();
        private ClientWebSocket m_Socket;
        private Task m_SendTail = Task.CompletedTask;
        private volatile bool m_CloseRequested;
        private int m_Ended;

        public WebSocket(Uri uri) : this(uri, string.Empty, string.Empty)
        {
        }

        public WebSocket(Uri uri, string origin, string protocol)
        {
            m_Uri = uri;
            m_Origin = origin;
            m_Protocol = protocol;
            InternalRequest = new HTTPRequest(uri, null);
        }

        /// <summary>The upgrade request; its Exception tells why the socket failed.</summary>
        public HTTPRequest InternalRequest { get; }

        public bool IsOpen { get { return m_Socket != null && m_Socket.State == WebSocketState.Open; } }

        /// <summary>Kept as given: ClientWebSocket keeps the connection alive by itself.</summary>
        public bool StartPingThread { get; set; }

        public void Open()
        {
            if (m_Socket != null)
            {
                return;
            }
            HTTPManager.Setup();
            m_Socket = new ClientWebSocket();
            if (!string.IsNullOrEmpty(m_Protocol))
            {
                m_Socket.Options.AddSubProtocol(m_Protocol);
            }
            if (!string.IsNullOrEmpty(m_Origin))
            {
                m_Socket.Options.SetRequestHeader("Origin", m_Origin);
            }
            m_Socket.Options.RemoteCertificateValidationCallback = (sender, cert, chain, errors) => HTTPManager.AcceptCertificate(m_Uri, errors);
            ClientWebSocket socket = m_Socket;
            Task.Run(() => Run(socket));
        }

        /// <summary>Starts the closing handshake (code 1000); OnClosed follows when the server answers.</summary>
        public void Close()
        {
            m_CloseRequested = true;
            if (IsOpen)
            {
                ClientWebSocket socket = m_Socket;
                QueueSend(() => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None));
                // a server that never answers the close is dropped
                m_Cancel.CancelAfter(TimeSpan.FromSeconds(5));
            }
            else
            {
                m_Cancel.Cancel();
            }
        }

        public void Send(byte[] buffer)
        {
            SendMessage(buffer, WebSocketMessageType.Binary);
        }

        public void Send(string message)
        {
            SendMessage(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text);
        }

        /// <summary>Text and binary frames are sent as messages. ClientWebSocket sends its own keep-alive control
        /// frames and has no call to send a ping on demand, so ping and pong frames are left to it.</summary>
        public void Send(WebSocketFrame frame)
        {
            // Continuation frames are dropped here too, and a text or binary frame always goes out
            // as one whole message. BestHTTP sends any frame as given, its final flag included.
            if (frame.Type == WebSocketFrameTypes.Binary || frame.Type == WebSocketFrameTypes.Text)
            {
                SendMessage(frame.Data, frame.Type == WebSocketFrameTypes.Text ? WebSocketMessageType.Text : WebSocketMessageType.Binary);
            }
        }

        /// <summary>Sends in call order; nothing is sent while the socket isn't open.</summary>
        private void SendMessage(byte[] data, WebSocketMessageType type)
        {
            if (IsOpen)
            {
                ClientWebSocket socket = m_Socket;
                QueueSend(() => socket.SendAsync(new ArraySegment<byte>(data), type, true, CancellationToken.None));
            }
        }

        // ClientWebSocket allows one send at a time: sends are chained.
        private void QueueSend(Func<Task> send)
        {
            lock (m_SendLock)
            {
                m_SendTail = m_SendTail.ContinueWith(async previous =>
                {
                    try
                    {
                        await send();
                    }
                    catch (Exception ex)
                    {
                        Fail(ex);
                    }
                }, TaskScheduler.Default).Unwrap();
            }
        }

        private async Task Run(ClientWebSocket socket)
        {
            try
            {
                await socket.ConnectAsync(m_Uri, m_Cancel.Token);
                HTTPManager.Enqueue(() => OnOpen?.Invoke(this));

                byte[] buffer = new byte[16 * 1024];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), m_Cancel.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                        {
                            QueueSend(() => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None));
                        }
                        WebSocketCloseStatus status = result.CloseStatus ?? WebSocketCloseStatus.Empty;
                        UInt16 code = status == WebSocketCloseStatus.Empty ? (UInt16)0 : (UInt16)status;
                        string reason = result.CloseStatusDescription ?? string.Empty;
                        End(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        byte[] data = message.ToArray();
                        message.SetLength(0);
                        if (result.MessageType == WebSocketMessageType.Text)
                        {
                            string text = Encoding.UTF8.GetString(data);
                            HTTPManager.Enqueue(() => OnMessage?.Invoke(this, text));
                        }
                        else
                        {
                            HTTPManager.Enqueue(() => OnBinary?.Invoke(this, data));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_CloseRequested)
                {
                    End(() => OnClosed?.Invoke(this, 1000, "Bye!"));
                }
                else
                {
                    Fail(ex);
                }
            }
        }

        /// <summary>Raises OnError with the socket error behind the failure when there is one.</summary>
        private void Fail(Exception ex)
        {
            Exception cause = ex;
            for (Exception inner = ex; inner != null; inner = inner.InnerException)
            {
                if (inner is SocketException)
                {
                    cause = inner;
                    break;
                }
            }
            m_Socket.Abort();
            End(() =>
            {
                InternalRequest.Exception = ex;
                OnError?.Invoke(this, cause);
            });
        }

        /// <summary>OnClosed or OnError is raised once, after everything received before it.</summary>
        private void End(Action raise)
        {
            if (Interlocked.Exchange(ref m_Ended, 1) == 0)
            {
                HTTPManager.Enqueue(raise);
            }
        }
    }
}
