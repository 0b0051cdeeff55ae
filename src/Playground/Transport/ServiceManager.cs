/*
 * Frames outgoing payloads and parses incoming frames over a Connection. Each frame starts with a
 * Thrift binary header: a protocol version byte, a 16-bit message type, and a flags byte (0x40
 * compressed, 0x80 carries a request id). When the callback flag is set, a 16-bit request id
 * follows. Requests sent with callback args are kept by id until a matching response arrives, the
 * connection closes or fails, or the per-frame update times them out. Results reach listeners
 * through Notify. Open and close results reach the Del callback passed to Launch.
 */
using UnityEngine;
using System.Net.Sockets;
using Thrift.Protocol;
using Thrift.Transport;
using System.Collections.Generic;

namespace Playground.Transport {
	public class Manager : Utils.Notifier<IManagerDelegate>, IConnectionDelegate {

		/// <summary>
		/// Written as the first byte of every frame; incoming frames with any other version are
		/// logged and dropped.
		/// </summary>
		const sbyte _protoV = 4;
		private static byte[] _nullSession = new byte[16];
		private Connection mConnection;
		private short mReqCount;
		/// <summary>
		/// Highest id up to which no earlier request is still pending. Starting at -1 makes the
		/// first scan begin at 0, below id 1, which is the first id Send assigns.
		/// </summary>
		private short mCompletedReqCount = -1;
		/// <summary>
		/// Seconds of unscaled time, so pausing or scaling game time does not delay timeouts.
		/// </summary>
		public static float TimeoutInterval = 60;
		private readonly Dictionary<short, PendingCallback> mCallbackArgs;

		public Manager () : base () {
			mReqCount = 0;
			mCallbackArgs = new Dictionary<short, PendingCallback>();
			this.Session = _nullSession;
			this.Connection = null;
			this.IsReady = false;
			UnityUtils.SubscribeUpdate (this.OnUnityUpdate);
		}

        public Manager (Connection conn) : this () {
			this.Connection = conn;
		}

		~Manager () {
			UnityUtils.UnsubscribeUpdate (this.OnUnityUpdate);
		}

		public static bool ValidProtocol(sbyte protoV) {
			return protoV == Manager._protoV;
		}

		/// <summary>
		/// Without a connection this does nothing and d is not stored. Otherwise d later receives
		/// the open result and any close or error result.
		/// </summary>
		public void Launch(ReqDel d = null) {
			if (this.Connection != null) {
				this.Del = d;
				this.Connection.Open ();
			}
		}

		/// <summary>
		/// Pending requests are discarded here without an OnError, because the listeners have just
		/// been removed.
		/// </summary>
		public void Shutdown() {
			if (this.Connection != null) {
				this.Connection.Close ();
				this.Session = Manager._nullSession;
			}

			this.ClearListeners ();
			this.mCallbackArgs.Clear ();
		}

		/// <summary>
		/// Example: type 5 with callbackArgs and no compression gives version 4, type 5 as an i16,
		/// flags 0x80, the new request id, then the data as length-prefixed binary. Returns
		/// silently while IsReady is false.
		/// </summary>
		public void Send(int type, byte[] data, object callbackArgs = null, bool isCompressed = false) {
			if (!this.IsReady) {
				return;
			}
			var bufM = new TMemoryBuffer ();
			var bufP = new TBinaryProtocol (bufM);
			bufP.WriteByte (Manager._protoV);
			bufP.WriteI16 ((short)type);
			byte flags = 0x00;

			if (isCompressed) {
				flags = (byte)(flags | 0x40);
			}
			if (callbackArgs != null) {
				flags = (byte)(flags | 0x80);
			}
			bufP.WriteByte ((sbyte)flags);
			var packet = data;

			if (callbackArgs != null) {
				// Ids are 16-bit and wrap from 32767 to -32768. Dictionary.Add throws if the
				// wrapped id is still pending.
				mReqCount++;
				bufP.WriteI16 (mReqCount);
				float startTime = UnityEngine.Time.unscaledTime;
				mCallbackArgs.Add(mReqCount, new PendingCallback(type, startTime, callbackArgs));
			}

			bufP.WriteBinary (packet);
			this.Connection.Send (bufM.GetBuffer());
		}
		/// <summary>
		/// The compressed path serializes the struct with the compact protocol into its own buffer
		/// and writes it length-prefixed. The other path appends the compact bytes directly after
		/// the header with no length.
		/// </summary>
		public void Send(int type, TAbstractBase data, object callbackArgs = null, bool isCompressed = false) {
			if (!this.IsReady) {
				return;
			}

			var bufM = new TMemoryBuffer ();
			var bufP = new TBinaryProtocol (bufM);

			bufP.WriteByte (Manager._protoV);
			bufP.WriteI16 ((short)type);
			byte flags = 0x00;
			if (isCompressed) {
				flags = (byte)(flags | 0x40);
			}
			if (callbackArgs != null) {
				flags = (byte)(flags | 0x80);
			}

			bufP.WriteByte ((sbyte)flags);
			if (callbackArgs != null) {
				mReqCount++;
				bufP.WriteI16 (mReqCount);
				float startTime = UnityEngine.Time.unscaledTime;
				mCallbackArgs.Add(mReqCount, new PendingCallback(type, startTime, callbackArgs));
			}

			if (isCompressed) {
				var tmpM = new TMemoryBuffer ();
				var tmpP = new TCompactProtocol (tmpM);
				data.Write (tmpP);
				var tmpB = tmpM.GetBuffer ();
				bufP.WriteBinary (tmpB);
			} else {
				var tmpP1 = new TCompactProtocol (bufM);
				data.Write (tmpP1);
			}

			this.Connection.Send (bufM.GetBuffer ());
		}

		/// <summary>
		/// Only a successful open sets IsReady, which Send checks. Del hears the result either way.
		/// </summary>
		public void OnOpened(Connection conn, Error err) {
			if (Error.OK == err) {
				this.IsReady = true;
                if (this.Del != null) {
                    this.Del (err);
                }
			} else {
				if (this.Del != null) {
					this.Del (err);
				}
			}
		}

		/// <summary>
		/// Every pending request is reported as NET_CONN_DISCONNECT, whatever err is, before the
		/// table is cleared.
		/// </summary>
		public void OnClosed(Connection conn, Error err) {
			foreach (var kv in mCallbackArgs) {
				Notify(del =>{
					del.OnError(kv.Value.type, kv.Value.args, Error.NET_CONN_DISCONNECT);
				});
			}
			mCallbackArgs.Clear ();

			this.IsReady = false;
            if (this.Del != null) {
                this.Del (err);
            }
		}

		public void OnError(Connection conn, Error err) {
			foreach (var kv in mCallbackArgs) {
				Notify(del =>{
					del.OnError(kv.Value.type, kv.Value.args, Error.NET_CONN_DISCONNECT);
				});
			}
			mCallbackArgs.Clear ();

			this.IsReady = false;
			if (this.Del != null) {
				this.Del (err);
			}
		}

		/// <summary>
		/// Reads the header in the same order Send writes it.
		/// </summary>
		public void OnData(Connection conn, byte[] data, Error err) {
			if (Error.OK == err) {
				var bufM = new TMemoryBuffer (data);
				var bufP = new TBinaryProtocol (bufM);

				var protoV = bufP.ReadByte ();
				var type = bufP.ReadI16 ();
				var flags = bufP.ReadByte ();
				var hasCallbackHandle = (flags & 0x80) > 0;
				var compressed = (flags & 0x40) > 0;

				if (protoV == Manager._protoV) {
					
					// Stays with null args when the frame has no request id. If the id is no
					// longer pending, for example after a timeout, TryGetValue leaves a default
					// with null args.
					PendingCallback callbackArgs = new PendingCallback (0, 0, null);
					if (hasCallbackHandle) {
						short respReqCount = bufP.ReadI16 ();
						this.mCallbackArgs.TryGetValue (respReqCount, out callbackArgs);
						this.mCallbackArgs.Remove (respReqCount);
					}

					byte[] dataOut;
					int offset = 0;

					// Compressed payloads arrive as a separate array starting at 0. Otherwise
					// listeners get the whole frame and must start reading at offset, just past
					// the header.
					if (compressed) {
						dataOut = bufP.ReadBinary ();
					} else {
						dataOut = data;
						offset = bufM.Offset ();
					}

					Notify (del => {
						del.OnReceive(type, dataOut, offset, callbackArgs.args);
					});

				} else {
					UnityEngine.Debug.Log("[Playground] OnData protocol version mismatch.  client = " + Manager._protoV + ", server = " + protoV);
				}
			} else {
				UnityEngine.Debug.Log("[Playground] OnData Error: " + err);
			}
		}

		public ReqDel Del { get; set;}


		/// <summary>
		/// Checks only the oldest pending request each frame. Example: ids 1 to 3 sent, 1 and 2
		/// answered. The scan moves mCompletedReqCount from -1 to 2 and then checks id 3. If id 1
		/// were still pending, ids 2 and 3 would wait until 1 is answered or times out.
		/// </summary>
		private void OnUnityUpdate()
		{
			// Advance the complete request count over the requests that are already done
			short reqCount = (short)(this.mCompletedReqCount + 1);
			while (reqCount < mReqCount)
			{
				// Found a request that isn't complete which breaks the sequence of compete requests.
				if (mCallbackArgs.ContainsKey(reqCount)) {
					break;
				}
				this.mCompletedReqCount = reqCount++;
			}

			// Request count was not found in the callback queue, so the request is done and we don't need to
			// check it
			short nextReqCount = (short)(this.mCompletedReqCount + 1);
			if (!mCallbackArgs.ContainsKey(nextReqCount)) {
				return;
			}

			// If the current request has timed out notify all listeners that an error has occurred.
			PendingCallback outstandingRequest = mCallbackArgs[nextReqCount];
			if ((UnityEngine.Time.unscaledTime - outstandingRequest.startTime) > TimeoutInterval)
			{
				Notify(del =>
				{
					del.OnError(outstandingRequest.type, outstandingRequest.args, Error.REQ_TIMEOUT);
				});
				mCallbackArgs.Remove(nextReqCount);
			}
		}


		public bool IsReady {get;set;}
		public byte[] Session { get; set; }

		/// <summary>
		/// Registering the manager with the connection is what routes OnOpened, OnClosed, OnError
		/// and OnData back here.
		/// </summary>
		public Connection Connection {
			get { return mConnection; }
			set { mConnection = value;
				if (mConnection != null) {
					mConnection.Register (this);
				}
			}
		}

		/// <summary>
		/// Holds the request type, the send time used for timeouts, and the caller's object, which
		/// is returned with the response or error.
		/// </summary>
		public struct PendingCallback
		{
			public PendingCallback(int type, float t, object data)
			{
				this.type = type;
				this.startTime = t;
				this.args = data;
			}

			public int type;
			public float startTime;
			public object args;
		}
	}
}
