/*
 * Implements Connection over a BestHTTP secure WebSocket and translates its events into
 * IConnectionDelegate notifications: opened, data, closed and error. Open builds a wss address
 * from Address, Port and an endpoint, then wires this class's handlers to the socket. On a
 * successful open, a background thread sends a ping frame about every ten seconds until the
 * connection is marked closed. Close unhooks the handlers and drops the socket so a later Open can
 * create a new one. The mIsOpen flag and the ping thread reference are shared with that thread
 * under lock on this instance.
 */
using System;
using System.Threading;
using System.Text;
using BestHTTP;
using BestHTTP.WebSocket;
using BestHTTP.WebSocket.Frames;
using BestHTTP.WebSocket.Extensions;
using Playground.Utils;
using UnityEngine;
using System.Net.Sockets;

using ThreadPriority = System.Threading.ThreadPriority;

namespace Playground.Transport
{
    public class BestWebsocket : Connection
    {
        public BestWebsocket(bool enableProfile = false)
        {
            mEnableProfile = enableProfile;
            // These are static BestHTTP settings, so they apply to every request in the process,
            // not only to this socket.
            HTTPManager.IsCachingDisabled = true;
            HTTPManager.KeepAliveDefaultValue = true;

            Address = "localhost";
        }

        // Implements Connection

        public override void Open()
        {
            // The parameterless overload always connects to the endpoint path "fe/game".
            Open("fe/game");
        }

        public override void Open(string endpoint)
        {
            if (mWebSocket == null)
            {
                // The address joins scheme wss, Address, Port and endpoint; for example endpoint
                // "fe/game" becomes the path "/fe/game".
                var address = "wss://" + Address + ":" + Port + "/" + endpoint;
                OpenWebSocket(address);
            }
            else
            {
                // A second Open while a socket exists opens nothing and reports
                // NET_CONN_ALREADY_OPENED to listeners.
                Notify((del) =>
                {
                    del.OnOpened(this, Error.NET_CONN_ALREADY_OPENED);
                });
            }

        }

        public override void Close()
        {
            mWebSocket.Close();
            mWebSocket.OnOpen -= OnOpen;
            mWebSocket.OnMessage -= OnMessage;
            mWebSocket.OnBinary -= OnBinary;
            mWebSocket.OnClosed -= OnClosed;
            mWebSocket.OnError -= OnError;

            // The library's own ping thread stays off, since OnOpen runs its own.
            mWebSocket.StartPingThread = false;

            // Clearing the reference lets the next Open build a new socket instead of reporting it
            // as already open.
            mWebSocket = null;
        }

        public override void Send(byte[] data, object args = null)
        {
            mWebSocket.Send(data);
        }

        // Implements Websocket Event Handlers

        private void OpenWebSocket(string address)
        {
            // With profiling on, the socket requests the subprotocol "profile" and leaves the
            // origin empty.
            mWebSocket = mEnableProfile ?
                new WebSocket(new Uri(address), string.Empty, "profile") :
                new WebSocket(new Uri(address));

            mWebSocket.OnOpen += OnOpen;
            mWebSocket.OnMessage += OnMessage;
            mWebSocket.OnBinary += OnBinary;
            mWebSocket.OnClosed += OnClosed;
            mWebSocket.OnError += OnError;

            mWebSocket.Open();
        }

        //--------------------------------------------------//
        // Websocket event handlers.
        //--------------------------------------------------//
        private void OnOpen(WebSocket ws)
        {
            mIsOpen = true;
            var self = this;
            pingThread = new Thread(new ThreadStart(() =>
            {
                // Deadline in milliseconds: opening at time T sets it to T + 10000, and since each
                // sleep lasts 10 s, every wake normally passes the deadline and sends a ping.
                var timelimit = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + 10 * 1000;
                var ok = true;
                while (ok)
                {
                    Thread.Sleep(10 * 1000);
                    // Locks the same object as OnClosed and OnError, so mIsOpen is read
                    // consistently; after a close the thread stops at its next wake, up to 10 s
                    // later.
                    lock (self)
                    {
                        if (self != null && ws != null)
                        {
                            ok = self.mIsOpen && ws.IsOpen;
                            if (ok)
                            {
                                var now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                                if (now >= timelimit)
                                {
                                    // Sends an empty ping frame to keep the connection alive.
                                    ws.Send(new WebSocketFrame(ws, WebSocketFrameTypes.Ping, Encoding.UTF8.GetBytes(string.Empty)));
                                    timelimit = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + 10 * 1000;
                                }
                            }
                        }
                        else
                        {
                            ok = false;
                        }
                    } // sync
                }
            }));
            pingThread.Start();

            Notify((del) =>
            {
                del.OnOpened(this, Error.NONE);
            });
        }

        // handle close connection.
        private void OnClosed(WebSocket ws, UInt16 code, string message)
        {
            lock (this)
            {
                mIsOpen = false;
                pingThread = null;
            }

            // If the underlying request failed, the close is reported through OnError with the
            // inner exception rather than as a close.
            if (ws.InternalRequest.Exception != null)
            {
                OnError(ws, ws.InternalRequest.Exception.InnerException);
            }
            else
            {
                // Code 0 or the normal-closure code 1000 counts as a clean close; any other code
                // is reported as closed by peer.
                var err = (code == 0 || code == 1000)
                ? Error.NONE : Error.NET_CONN_CLOSED_BY_PEER;
                Notify((del) =>
                {
                    del.OnClosed(this, err);
                });

            }
        }

        private void OnMessage(WebSocket ws, string message)
        {
            // Copies the string's raw UTF-16 memory, two bytes per char, rather than encoding it;
            // a 5-char message yields 10 bytes.
            var data = new byte[message.Length * sizeof(char)];
            System.Buffer.BlockCopy(message.ToCharArray(), 0, data, 0, data.Length);
            Notify((del) =>
            {
                del.OnData(this, data, Error.NONE);
            });
        }

        private void OnBinary(WebSocket ws, byte[] data)
        {
            try
            {
                // Data arriving after the socket stopped being open is still delivered but flagged
                // NET_NO_CONN.
                if (mWebSocket.IsOpen)
                {
                    Notify((del) =>
                    {
                        del.OnData(this, data, Error.NONE);
                    });
                }
                else
                {
                    Notify((del) =>
                    {
                        del.OnData(this, data, Error.NET_NO_CONN);
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by listeners are logged and swallowed so they do not escape
                // into the WebSocket library.
                UnityEngine.Debug.LogWarning("[Playground.Transport.BestWebsocket] Failed callback OnBinary: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void OnError(WebSocket ws, Exception ex)
        {

            lock (this)
            {
                mIsOpen = false;
                pingThread = null;
            }

            // Stays NET_UNKNOWN only until one of the branches below picks a code.
            var err = Error.NET_UNKNOWN;
            var socketEx = ex as SocketException;
            if (socketEx != null)
            {
                switch (socketEx.SocketErrorCode)
                {
                    case SocketError.ConnectionAborted:
                    case SocketError.ConnectionReset: // - 10054 (0x2746): Can not connect with server.
                    case SocketError.ConnectionRefused:
                    case SocketError.HostDown:
                        err = Error.NET_CONN_FAILED;
                        break;
                    case SocketError.NetworkDown:
                    case SocketError.NetworkUnreachable:
                    case SocketError.NetworkReset:
                    case SocketError.HostUnreachable:
                    case SocketError.HostNotFound: // - 11001 (0x2AF9): Can not get response.
                        err = Error.NET_NO_CONN;
                        break;
                    default:
                        err = Error.NET_GENERIC;
                        break;
                }
            }
            else
            {
                // Non-socket exceptions, including a null exception, all map to NET_GENERIC.
                if (ex != null)
                {
                    UnityEngine.Debug.LogWarning("[Playground.Transport.BestWebsocket] Handled Exception: " + ex.Message + "\n" + ex.StackTrace);
                }
                err = Error.NET_GENERIC;
            }

            Notify((del) =>
            {
                del.OnError(this, err);
            });
        }

        // Data
        private bool mEnableProfile;
        private BestHTTP.WebSocket.WebSocket mWebSocket;

        private bool mIsOpen;
        private Thread pingThread;
    }
}
