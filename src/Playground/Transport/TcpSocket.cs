/*
 * Wraps a TCP socket whose asynchronous callbacks run off the Unity main thread, and hands their
 * results to the main thread through two locked queues. Received frames, each a 2-byte length
 * followed by that many bytes, go into _dataQueue; open, error and close notifications go into
 * _actionQueue as delegates. A hidden GameObject carrying TcpSocketSGO drains both queues every
 * frame, raises the listener callbacks there, and sends an empty ping frame once nothing has been
 * sent or received for _heartbeat milliseconds. Open must run before sending; Close tears down the
 * socket, the pump object and the receive state together.
 */
namespace Playground.Transport
{
    using Playground.Utils;
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using UnityEngine;

    public class TcpSocket : Connection
    {
        /// <summary>
        /// Time of the last send or receive; written under the _dataQueue lock and compared against
        /// _heartbeat by the pump to decide when to ping.
        /// </summary>
        public DateTime _lastSend;
        private Socket mClientSocket;
        /// <summary>
        /// Idle time in milliseconds before the pump sends a ping.
        /// </summary>
        public int _heartbeat = 2500;
        private bool mEnableProfile;
        private bool mEnableSSL;
        /// <summary>
        /// Holds the 2-byte length prefix of the incoming frame, which may arrive over several
        /// receives.
        /// </summary>
        private byte[] mHeaderBuffer = new byte[2];
        /// <summary>
        /// Filled by socket callback threads and drained on the main thread by TcpSocketSGO.Update;
        /// every enqueue and dequeue takes a lock on the queue.
        /// </summary>
        public Queue<Action> _actionQueue = new Queue<Action>();
        /// <summary>
        /// Pump object created in Open and destroyed in Close.
        /// </summary>
        private GameObject mGo;
        public Queue<byte[]> _dataQueue = new Queue<byte[]>();
        /// <summary>
        /// Null while a length prefix is being read; otherwise the body buffer of the current
        /// frame, sized from that prefix.
        /// </summary>
        private byte[] mReceiverBuffer;
        /// <summary>
        /// Bytes received so far into whichever buffer is being filled, header or body; reset to
        /// zero when switching between them.
        /// </summary>
        private int mReceiveAmount;

        public TcpSocket(bool enableSSL = false, bool enableProfile = false)
        {
            this.mEnableSSL = enableSSL;
            this.mEnableProfile = enableProfile;
        }

        public override void Close()
        {
            this.Close(Error.NONE);
        }

        public void Close(Error error)
        {
            // Runs only while a socket exists, so a second Close, or one before Open, does nothing
            // and raises no OnClosed.
            if (this.mClientSocket != null)
            {
                // Destroying the pump stops its Update; because this is a Unity call, closes
                // triggered from a receive callback are queued to the main thread rather than run
                // there.
                UnityEngine.Object.Destroy(this.mGo);
                this.mGo = null;
                try
                {
                    // Shutdown is only tried on a connected socket; failures are logged and
                    // teardown carries on.
                    if (this.mClientSocket.Connected)
                    {
                        this.mClientSocket.Shutdown(SocketShutdown.Both);
                        this.mClientSocket.Close();
                    }
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.Log("[TcpSocket.Close] Exception " + exception.Message + "\n" + exception.StackTrace);
                }
                // Clearing the socket makes later connect and receive callbacks return early when
                // they see null.
                this.mClientSocket = null;
                this.mReceiverBuffer = null;
                this.mReceiveAmount = 0;
                // Listeners receive the reason passed in; the parameterless Close reports
                // Error.NONE.
                this.Notify(del => del.OnClosed(this, error));
            }
        }

        private void ConnectedCallback(IAsyncResult ar)
        {
            TcpSocket self = this;
            // Close may have run while connecting; the result is then dropped.
            if (this.mClientSocket == null)
            {
                return;
            }
            if (this.mClientSocket.Connected)
            {
                this.mClientSocket.EndConnect(ar);
                // OnOpened is queued, not called, so listeners run on the main thread during the
                // next Update.
                lock (this._actionQueue)
                {
                    var openedAction = new Action(() => {
                        self.Notify(del => del.OnOpened(self, Error.NONE));
                    });
                    this._actionQueue.Enqueue(openedAction);
                }
                // Starts the receive loop with a read of the 2-byte length prefix, then sends a
                // ping straight away.
                this.mClientSocket.BeginReceive(this.mHeaderBuffer, 0, this.mHeaderBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                this.Ping();
            }
            else
            {
                // A failed connect queues OnOpened with NET_CONN_FAILED followed by OnError; the
                // socket stays assigned and no receive is started.
                lock (this._actionQueue)
                {
                    var openFailedAction = new Action(() => {
                        self.Notify(del => del.OnOpened(self, Error.NET_CONN_FAILED));
                    });
                    this._actionQueue.Enqueue(openFailedAction);
                    var errorAction = new Action(() => {
                        self.Notify(del => del.OnError(self, Error.NET_CONN_FAILED));
                    });
                    this._actionQueue.Enqueue(errorAction);
                }
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            TcpSocket self = this;
            int num = 0;
            try
            {
                if (this.mClientSocket == null)
                {
                    return;
                }
                // EndReceive returns zero when the server closes the connection gracefully.
                num = this.mClientSocket.EndReceive(ar);
                if (num == 0)
                {
                    UnityEngine.Debug.Log("[Playground] Socket connection closed by server.");
                    // OnError is queued before Close, so listeners see the error first and
                    // OnClosed with NET_CONN_DISCONNECT second, both on the main thread.
                    lock (this._actionQueue)
                    {
                        var errorAction = new Action(() => {
                            self.Notify(del => del.OnError(self, Error.NET_CONN_EXCEPTION));
                        });
                        this._actionQueue.Enqueue(errorAction);
                        var closeAction = new Action(() => {
                            this.Close(Error.NET_CONN_DISCONNECT);
                        });
                        this._actionQueue.Enqueue(closeAction);
                    }
                    return;
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.Log("[Playground] Socket Exception " + exception.Message + "\n" + exception.StackTrace);
                // Any receive failure is reported the same way, but closes with
                // NET_CONN_EXCEPTION.
                lock (this._actionQueue)
                {
                    var errorAction = new Action(() => {
                        self.Notify(del => del.OnError(self, Error.NET_CONN_EXCEPTION));
                    });
                    this._actionQueue.Enqueue(errorAction);
                    var closeAction = new Action(() => {
                        this.Close(Error.NET_CONN_EXCEPTION);
                    });
                    this._actionQueue.Enqueue(closeAction);
                }
                return;
            }
            lock (this._dataQueue)
            {
                // Incoming data also counts as activity, so pings go out only when the link has
                // been quiet in both directions.
                this._lastSend = DateTime.Now;
            }
            if (num > 0)
            {
                if (this.mReceiverBuffer == null)
                {
                    // Header phase. A receive may return only one of the two prefix bytes; the
                    // rest is requested at the current position until both are in.
                    this.mReceiveAmount += num;
                    if (this.mReceiveAmount < 2)
                    {
                        this.mClientSocket.BeginReceive(this.mHeaderBuffer, this.mReceiveAmount, this.mHeaderBuffer.Length - this.mReceiveAmount, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                        return;
                    }
                    ushort size = Playground.Utils.Convert.ToUInt16(this.mHeaderBuffer, 0);
                    // A zero-length frame carries no body and is discarded; reading restarts at a
                    // fresh prefix.
                    if (size == 0)
                    {
                        this.mReceiveAmount = 0;
                        this.mClientSocket.BeginReceive(this.mHeaderBuffer, 0, this.mHeaderBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                    }
                    else
                    {
                        // Otherwise a body buffer of exactly the announced size is allocated; a
                        // prefix of 300 means 300 more bytes are read before the frame is queued.
                        this.mReceiverBuffer = new byte[size];
                        this.mReceiveAmount = 0;
                        this.mClientSocket.BeginReceive(this.mReceiverBuffer, 0, this.mReceiverBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                    }
                }
                else
                {
                    this.mReceiveAmount += num;
                    // Body phase: once the buffer is full the frame is queued whole and the loop
                    // returns to reading a prefix; otherwise the remainder is requested at the
                    // current position.
                    if (this.mReceiveAmount == this.mReceiverBuffer.Length)
                    {
                        lock (this._dataQueue)
                        {
                            this._dataQueue.Enqueue(this.mReceiverBuffer);
                        }
                        this.mReceiverBuffer = null;
                        this.mReceiveAmount = 0;
                        this.mClientSocket.BeginReceive(this.mHeaderBuffer, 0, this.mHeaderBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                    }
                    else
                    {
                        this.mClientSocket.BeginReceive(this.mReceiverBuffer, this.mReceiveAmount, this.mReceiverBuffer.Length - this.mReceiveAmount, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
                    }
                }
            }
        }

        /// <summary>
        /// Any live socket is closed first, which raises OnClosed and destroys its main-thread
        /// pump, then a new pump is created before a new socket connects.
        /// </summary>
        public override void Open()
        {
            if (this.mClientSocket != null)
            {
                this.Close();
            }
            if (null == this.mGo)
            {
                this.mGo = new GameObject("TcpSocketConnection");
                this.mGo.AddComponent<TcpSocketSGO>();
                TcpSocketSGO component = this.mGo.GetComponent<TcpSocketSGO>();
                component._socket = this;
            }
            this.mClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The idle timer counts from the connect attempt.
            this._lastSend = DateTime.Now;
            this.mClientSocket.BeginConnect(base.Address, base.Port, new AsyncCallback(this.ConnectedCallback), null);
        }

        public void Ping()
        {
            // An empty payload goes out as only the 2-byte zero length prefix, which this class's
            // own receive path skips.
            byte[] data = new byte[0];
            this.Send(data, null);
        }

        public override void Send(byte[] data, object args = null)
        {
            // Sends are silently dropped unless the socket is connected.
            if ((this.mClientSocket != null) && this.mClientSocket.Connected)
            {
                byte[] buffer = new byte[data.Length + 2];
                // The prefix is the payload length cast to a 16-bit value and written by
                // BitConverter in the machine's byte order; a 5-byte payload becomes a 7-byte
                // buffer.
                byte[] bytes = BitConverter.GetBytes((short) data.Length);
                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                Buffer.BlockCopy(bytes, 0, buffer, 0, 2);
                Buffer.BlockCopy(data, 0, buffer, 2, data.Length);
                e.SetBuffer(buffer, 0, buffer.Length);
                this.mClientSocket.SendAsync(e);
                lock (this._dataQueue)
                {
                    this._lastSend = DateTime.Now;
                }
            }
        }

        public void SendRaw(byte[] data, object args = null)
        {
            // Writes the bytes exactly as given, with no length prefix, so the caller's buffer
            // must already carry its own framing; it still refreshes the idle timer.
            if ((this.mClientSocket != null) && this.mClientSocket.Connected)
            {
                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                e.SetBuffer(data, 0, data.Length);
                this.mClientSocket.SendAsync(e);
                lock (this._dataQueue)
                {
                    this._lastSend = DateTime.Now;
                }
            }
        }

        public bool ProfileEnabled =>
            this.mEnableProfile;

        public bool SSLEnabled =>
            this.mEnableSSL;

        /// <summary>
        /// Main-thread pump: Unity calls Update once per frame on this component, and it is where
        /// queued frames and actions reach listeners.
        /// </summary>
        private class TcpSocketSGO : MonoBehaviour
        {
            public TcpSocket _socket;

            public void Release()
            {
            }

            private void Update()
            {
                if (this._socket != null)
                {
                    // Elapsed time is taken before draining, so the ping decision uses the idle
                    // time at the start of this frame.
                    double totalMilliseconds = (DateTime.Now - this._socket._lastSend).TotalMilliseconds;
                    // Count is checked outside the lock as a cheap test; the loop rechecks it
                    // under the lock.
                    if (this._socket._dataQueue.Count > 0)
                    {
                        lock (this._socket._dataQueue)
                        {
                            while (this._socket._dataQueue.Count > 0)
                            {
                                byte[] data = this._socket._dataQueue.Dequeue();
                                try
                                {
                                    // Each frame is delivered separately; an exception from a
                                    // listener is logged and the remaining frames are still
                                    // delivered.
                                    this._socket.Notify(del => del.OnData(this._socket, data, Error.NONE));
                                }
                                catch (Exception exception)
                                {
                                    Debug.Log("[TcpSocket.Update] Exception " + exception.Message + "\n" + exception.StackTrace);
                                }
                            }
                        }
                    }
                    // Actions run after data, so frames queued before a close in the same frame
                    // still reach listeners before OnClosed.
                    if (this._socket._actionQueue.Count > 0)
                    {
                        lock (this._socket._actionQueue)
                        {
                            while (this._socket._actionQueue.Count > 0)
                            {
                                Action action = this._socket._actionQueue.Dequeue();
                                try
                                {
                                    action();
                                }
                                catch (Exception exception2)
                                {
                                    Debug.Log("[TcpSocket.Update] Exception2 " + exception2.Message);
                                }
                            }
                        }
                    }
                    // Once idle time passes _heartbeat a ping is sent, and its Send refreshes
                    // _lastSend when connected.
                    if (totalMilliseconds > this._socket._heartbeat)
                    {
                        this._socket.Ping();
                    }
                }
            }
        }
    }
}
