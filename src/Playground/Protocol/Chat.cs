/*
 * Bridges game code to a chat service over two paths: a chat token is fetched through the shared
 * transport Manager, while all chat traffic goes over a websocket Connection. Each outgoing
 * request stores its callback in a table under a short request number, and Send writes that number
 * into a fixed binary header followed by a compact Thrift body. When a frame arrives, OnData
 * passes it to ProcessData, which reads the header and dispatches on the chat type. Replies look
 * up and remove their callback by request number, while unsolicited join, leave and message frames
 * are fanned out to registered IChatDelegate listeners through Notify. Login must come first,
 * because it is the call that sets up and opens the websocket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Thrift.Protocol;
using Thrift.Transport;
using Playground.Transport;
using Playground.Utils;

namespace Playground.Protocol
{
	/// <summary>
	/// Callback shape taken by channel and room join requests; the join reply handler passes null
	/// for both arrays and reports only the server result.
	/// </summary>
	public delegate void ReqChatPlayersMsgsDel(ChatPlayer[] list, ChatMsg[] messages, Error err);

	/// <summary>
	/// Acts at once as a Manager protocol handler (token request and reply) and as the listener for
	/// its own websocket Connection (open, close, error and data events).
	/// </summary>
	public class Chat : Notifier<IChatDelegate>, IProtocol, IManagerDelegate, IConnectionDelegate
	{
		/// <summary>
		/// Completion callback for the token request; on a transport error it receives a null
		/// server and a zero token along with the error.
		/// </summary>
		public delegate void ReqChatTokenDel(string server, long token, Error err);
		
		Manager mTransManager = null;
		public Manager TransManager
		{
			get
			{
				return mTransManager;
			}
			// Moves registration from the old manager to the new one so that only the current
			// manager routes token traffic here. The new value must be non-null, because Register
			// is called on it.
			set
			{ 
				if(TransManager != null)
				{
					mTransManager.Unregister(this);
				}
				mTransManager = value;
				mTransManager.Register(this);
			}
		}

		/// <summary>
		/// Written as the first header byte of every outgoing frame; incoming frames whose first
		/// byte differs are logged and dropped without being dispatched.
		/// </summary>
		private const sbyte ChatProtocolVersion = 2;
		/// <summary>
		/// Next request number to hand out. It is a short, so in C#'s default unchecked context it
		/// wraps from 32767 to -32768, and after 65536 requests a number still waiting for its
		/// reply would be overwritten.
		/// </summary>
		short reqIdx = 0;
		/// <summary>
		/// Maps a boxed short request number to the callback passed with that request, possibly
		/// null. Each reply handler removes its entry, so each callback fires at most once.
		/// </summary>
		Hashtable reqTable = new Hashtable();
		/// <summary>
		/// One-shot callback for the pending websocket open, set by InitConnection and cleared in
		/// OnOpened after it runs.
		/// </summary>
		ReqDel mConnectDel;
		/// <summary>
		/// Websocket that carries chat frames; only the Manager constructor creates it.
		/// </summary>
		Connection mClient;

		/// <summary>
		/// Leaves both the manager and the websocket unset; TransManager has to be assigned before
		/// a token can be requested.
		/// </summary>
		public Chat()
		{
			mTransManager = null;
		}

		public Chat(Manager mgr)
		{
			mTransManager = mgr;
			mTransManager.Register(this);
			mClient = new BestWebsocket(false);
		}

		/// <summary>
		/// Closes the websocket if one exists and does nothing otherwise.
		/// </summary>
		public void Close()
		{
			if(mClient != null)
			{
				mClient.Close();
			}
		}

		/// <summary>
		/// Called by the Manager with a raw message. It claims only the token reply, whose compact
		/// Thrift body starts at offset, and returns false for any other type to report that it did
		/// not handle it.
		/// </summary>
		public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
		{
			bool res = true;
			CommType commType = (CommType)type;
			switch(commType)
			{
			case CommType.RSP_CHAT_TOKEN:
				TMemoryBuffer buffer = new TMemoryBuffer(data, offset);
				TCompactProtocol proto = new TCompactProtocol(buffer);
				RspChatToken rsp = TMemoryBuffer.DeSerialize<RspChatToken>(proto);
				OnChatToken(rsp, callbackArgs);
				break;
			default:
				res = false;
				break;
			}
			return res;
		}

		/// <summary>
		/// Manager-side error path; the callback object is whatever was passed to Send, here a
		/// ReqChatTokenDel.
		/// </summary>
		public void OnError(int type, object cb, Error err)
		{
			// Errors for types outside this protocol's numeric range are ignored so that other
			// protocols can handle them.
			if(!IsCommType(type))
			{
				return;
			}

			CommType commType = (CommType)type;
			switch(commType)
			{
			case CommType.REQ_CHAT_TOKEN:
				if(cb != null)
				{
					ReqChatTokenDel del = (ReqChatTokenDel)cb;
					del(null, 0, err);
				}
				break;
			default:
				Debug.Log("[Playground.Protocol.Chat] Unhandled error: " + (CommType)type);
				break;
			}
		}

		/// <summary>
		/// True for 201 through 300 inclusive; for example 201 and 300 pass, while 200 and 301 do
		/// not.
		/// </summary>
		private static bool IsCommType(int commType)
		{
			bool res = false;

			if(commType >= 201 &&
				commType < 301)
			{
				res = true;
			}
			return res;
		}

		/// <summary>
		/// The delegate travels with the request through the Manager and returns as the callback
		/// argument to OnChatToken or OnError.
		/// </summary>
		private void RequestToken(ReqChatTokenDel del = null)
		{
			ReqChatToken msg = new ReqChatToken();
			TransManager.Send((int)CommType.REQ_CHAT_TOKEN, msg, del, false);
		}

		/// <summary>
		/// Hands the server address, token and result code from the reply to the caller's delegate;
		/// with no delegate, the reply is dropped.
		/// </summary>
		private static void OnChatToken(RspChatToken rsp, object cb)
		{
			if(cb != null)
			{
				ReqChatTokenDel del = (ReqChatTokenDel)cb;
				del(rsp.ChatIP, rsp.Token, rsp.Results);
			}
		}

		/// <summary>
		/// Completes the open started by InitConnection. The callback is cleared after it runs so
		/// that a later reopen cannot call it twice.
		/// </summary>
		public void OnOpened(Connection conn, Error err)
		{
			if(mConnectDel != null)
			{
				mConnectDel(err);
				mConnectDel = null;
			}
		}
		
		/// <summary>
		/// A closed websocket is reported to every listener as a disconnect carrying the connection
		/// error.
		/// </summary>
		public void OnClosed(Connection conn, Error err)
		{
			Notifier<IChatDelegate>.NotifyDel notify = (del) => {
				del.OnChatDisconnected(err);
			};

			Notify(notify);
		}

		/// <summary>
		/// Listeners are told about the error first, and then the websocket is closed.
		/// </summary>
		public void OnError(Connection conn, Error err)
		{
			Notifier<IChatDelegate>.NotifyDel notify = (del) => {
				del.OnChatError(err);
			};
			
			Notify(notify);
			if(mClient != null)
			{
				mClient.Close();
			}
		}

		/// <summary>
		/// Frames that arrive with an error are logged and discarded, so no callback or listener
		/// hears about them.
		/// </summary>
		public void OnData(Connection conn, byte[] data, Error err)
		{
			if(err == Error.NONE)
			{
				ProcessData(data);
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat] TCP socket data returned Error " + err);
			}
		}

		/// <summary>
		/// Frame layout is a binary-protocol header of a version byte, an i16 request number and an
		/// i16 chat type (1 + 2 + 2 = 5 bytes), followed by a compact-protocol body. That is why
		/// each handler starts reading at offset 5.
		/// </summary>
		private void ProcessData(byte[] data)
		{
			TMemoryBuffer trans = new TMemoryBuffer(data);
			TBinaryProtocol protFixed = new TBinaryProtocol(trans);			
			
			sbyte version = protFixed.ReadByte();
			short requestNum = protFixed.ReadI16();
			ChatType dataType = (ChatType)protFixed.ReadI16();
			int msgOffset = 5;
			
			Debug.Log("Chat type: " + dataType.ToString ());
			if(version == ChatProtocolVersion)
			{
				// Response types (RSP) are matched to the callback stored under their request
				// number. Message types (MSG) are server pushes that go to listeners, and they do
				// not look up the request number.
				switch(dataType)
				{
				case ChatType.CHAT_PONG:
					HandlePong(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_LOGIN:
					HandleRspLogin (requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_LOGOUT:
					HandleRspLogout(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_CHANNEL_JOIN:
					HandleRspChannelJoin(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_CHANNEL_LEAVE:
					HandleRspChannelLeave(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_CHANNEL_MEMBERS:
					HandleRspChannelMembers(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_CHANNEL_MESSAGES:
					HandleRspChannelMessages(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_CHANNEL_SEND_MESSAGE:
					HandleRspChannelSendMessage(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_PRIVATE_MESSAGES:
					HandleRspPrivateMessages(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_PRIVATE_MESSAGES_FROM_PLAYER:
					HandleRspPrivateMessagesFromPlayer(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_PRIVATE_SEND_MESSAGE:
					HandleRspPrivateSendMessage(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_RSP_COMMAND:
					HandleRspCommand(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_MSG_CHANNEL_JOIN:
					HandleMsgChannelJoin(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_MSG_CHANNEL_LEAVE:
					HandleMsgChannelLeave(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_MSG_CHANNEL_MESSAGES:
					HandleMsgChannelMessages(requestNum, data, msgOffset);
					break;
				case ChatType.CHAT_MSG_PRIVATE_MESSAGES:
					HandleMsgPrivateMessages(requestNum, data, msgOffset);
					break;
				default:
					Debug.Log("[ChatProtocol.ProcessData] Unknown chat type");
					break;
				}
			}
			else
			{
				Debug.Log("[Playground.Chat] OnData protocol version mismatch: client = "+ChatProtocolVersion+", server = "+version);
			}
		}

		/// <summary>
		/// Reserves the next request number and stores the callback under it inside one lock, so
		/// concurrent callers never get the same number. For example, with reqIdx at 7 it stores
		/// obj under 7, returns 7 and leaves reqIdx at 8.
		/// </summary>
		private short SetReqIdxObj(object obj)
		{
			short sendIdx;
			lock(reqTable)			
			{
				sendIdx = reqIdx;
				reqTable [reqIdx] = obj;
				++reqIdx;
			}
			return sendIdx;
		}

		/// <summary>
		/// Aims the websocket at port 443 on the given host, registers this object for its events
		/// and opens the chat path. The callback runs later from OnOpened with the open result.
		/// </summary>
		private void InitConnection(string server, ReqDel del)
		{
			mClient.Address = server;
			mClient.Port = 443;
			mClient.Register(this);
			mConnectDel = del;
			mClient.Open("chat/v2/ws");
		}

		/// <summary>
		/// Reply is handled by HandlePong, which passes the server result to del.
		/// </summary>
		public void RequestPing(long gKey, long pKey, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestPing]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_PING;
			
			var req = new ChatPing(gKey, pKey);
			
			Send(reqNum, reqType, req);
		}

		/// <summary>
		/// Reply is handled by HandleRspChannelJoin. Other members learn of the join through a
		/// pushed join message that HandleMsgChannelJoin turns into a listener event.
		/// </summary>
		public void RequestChannelJoin(long gKey, long pKey, string pName, string channel, ReqChatPlayersMsgsDel del = null)
		{
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_JOIN;
			
			var req = new ChatReqChannelJoin(gKey, pKey);
			req.PName = pName;
			req.Channel = channel;
			
			Send(reqNum, reqType, req);
		}
		
		/// <summary>
		/// Uses the same request as a channel join. Pushed join messages carry an IsRoom flag,
		/// which decides whether listeners see a room event or a channel event.
		/// </summary>
		public void RequestRoomJoin(long gKey, long pKey, string pName, string room, ReqChatPlayersMsgsDel del = null)
		{
			Debug.Log ("[Playground.Protocol.Chat.RequestRoomJoin]");
			RequestChannelJoin (gKey, pKey, pName, room, del);
		}
		
		/// <summary>
		/// Only the channel name goes into the request body; the reply goes to
		/// HandleRspChannelLeave.
		/// </summary>
		public void RequestChannelLeave(long gKey, long pKey, string pName, string channel, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestChannelLeave]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_LEAVE;
			
			var req = new ChatReqChannelLeave(gKey, pKey);
			req.Channel = channel;
			
			Send(reqNum, reqType, req);
		}
		
		public void RequestRoomLeave(long gKey, long pKey, string pName, string room, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestRoomLeave]");
			RequestChannelLeave(gKey, pKey, pName, room, del);
		}
		
		/// <summary>
		/// Builds its body from the join request type but sends it under the members type code; the
		/// reply is turned into a ChatPlayer array by HandleRspChannelMembers.
		/// </summary>
		public void RequestChannelMembers(long gKey, long pKey, string channel, ReqChatPlayersDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestChannelMembers]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_MEMBERS;
			
			var req = new ChatReqChannelJoin(gKey, pKey);
			req.Channel = channel;
			
			Send(reqNum, reqType, req);
		}
		
		public void RequestRoomMembers(long gKey, long pKey, string room, ReqChatPlayersDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestRoomMembers]");
			RequestChannelMembers(gKey, pKey, room, del);
		}
		
		/// <summary>
		/// Leaves Amount at its default value, while the other overload sets it; start is sent as
		/// given.
		/// </summary>
		public void RequestChannelMessages(long gKey, long pKey, string channel, long start, ReqChatMsgsDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestChannelMessages]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_MESSAGES;

			var req = new ChatReqChannelMessages(gKey, pKey);
			req.Channel = channel;
			req.Start = start;

			Send(reqNum, reqType, req);
		}

		/// <summary>
		/// Same as the other overload but also sets how many messages to fetch; the reply goes to
		/// HandleRspChannelMessages.
		/// </summary>
		public void RequestChannelMessages(long gKey, long pKey, string channel, int amount, long start, ReqChatMsgsDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestChannelMessages]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_MESSAGES;

			var req = new ChatReqChannelMessages(gKey, pKey);
			req.Channel = channel;
			req.Start = start;
			req.Amount = amount;
			
			Send(reqNum, reqType, req);
		}

		public void RequestRoomMessages(long gKey, long pKey, string room, long start, ReqChatMsgsDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestRoomMessages]");
			RequestChannelMessages(gKey, pKey, room, start, del);
		}

		/// <summary>
		/// Login is a two-step call: the websocket is opened first, and the login request is
		/// numbered and sent only once the open succeeds. If the open fails, del receives the open
		/// error and no request number is used.
		/// </summary>
		public void RequestLogin(string hostname, long gKey, long pKey, string name, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestLogin]");
			InitConnection(hostname, 
				delegate(Error error) {
					if (error == Error.NONE) {
						short reqNum = SetReqIdxObj(del);
						short reqType = (short)ChatType.CHAT_REQ_LOGIN;
						var req = new ChatReqLogin(gKey, pKey);
						Send(reqNum, reqType, req);
					}
					else if(del != null)
					{
						del(error);
					}
				}
			);
		}
		
		/// <summary>
		/// Sends the logout on the open websocket and does not close it; a successful reply also
		/// tells listeners the chat is disconnected.
		/// </summary>
		public void RequestLogout(long gKey, long pKey, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestLogout]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_LOGOUT;
			var req = new ChatReqLogout(gKey, pKey);
			Send(reqNum, reqType, req);
		}

		/// <summary>
		/// Fetches private messages from start; the reply is mapped to ChatMsg entries keyed by
		/// sender.
		/// </summary>
		public void RequestPrivateMessages(long gKey, long pKey, long start, ReqChatMsgsDel del = null)
		{
			Debug.Log ("[Playground.Protocol.Chat.RequestPrivateMessages]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_PRIVATE_MESSAGES;
			var req = new ChatReqPrivateMessages(gKey, pKey);
			req.Start = start;
			Send(reqNum, reqType, req);
		}

		public void RequestPrivateMessagesFromPlayer(long gKey, long pKey, long from, long start, ReqChatMsgsDel del = null)
		{
			Debug.Log ("[Playground.Protocol.Chat.RequestPrivateMessagesFromPlayer]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_PRIVATE_MESSAGES_FROM_PLAYER;
			var req = new ChatReqPrivateMessagesFromPlayer(gKey, pKey);
			req.PKeySender = from;
			req.Start = start;
			Send(reqNum,reqType, req);
		}
		
		/// <summary>
		/// Wraps the fields in a ChatChannelMessage inside the send request; the timestamp and
		/// expiry are passed through unchanged.
		/// </summary>
		public void RequestSendChannelMessage(long gKey, long pKey, string pName, string channel, string message,
			byte[] data, long timestamp, long expires, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestSendChannelMessage]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_CHANNEL_SEND_MESSAGE;
			var msg = new ChatChannelMessage();
			msg.GKey = gKey;
			msg.PKey = pKey;
			msg.PName = pName;
			msg.Channel = channel;
			msg.Text = message;
			msg.Data = data;
			msg.Timestamp = timestamp;
			msg.Expires = expires;
			var req = new ChatReqChannelSendMessage(gKey, pKey);
			req.Msg = msg;
			Send(reqNum, reqType, req);
		}
		
		public void RequestSendRoomMessage(long gKey, long pKey, string pName, string room, string message,
			byte[] data, long timestamp, long expires, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestSendRoomMessage]");
			RequestSendChannelMessage(gKey, pKey, pName, room, message, data, timestamp, expires, del);
		}
		
		/// <summary>
		/// Unlike the channel send, no timestamp is set on the message, and the request is keyed by
		/// the sender's pKey.
		/// </summary>
		public void RequestSendPrivateMessage(long gKey, long pKeySender, long pKeyReceiver, string pNameSender,
			string message, byte[] data, long expires, ReqDel del = null)
		{
			Debug.Log ("[Playground.Protocol.Chat.RequestSendPrivateMessage]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_PRIVATE_SEND_MESSAGE;
			var msg = new ChatPrivateMessage();
			msg.GKey = gKey;
			msg.PKeySender = pKeySender;
			msg.PKeyReceiver = pKeyReceiver;
			msg.PNameSender = pNameSender;
			msg.Text = message;
			msg.Data = data;
			msg.Expires = expires;
			var req = new ChatReqPrivateSendMessage(gKey, pKeySender);
			req.Msg = msg;
			Send(reqNum, reqType, req);
		}
		
		/// <summary>
		/// Sends a named command with string parameters; the reply result goes to del through
		/// HandleRspCommand.
		/// </summary>
		public void RequestCommand(long gKey, long pKey, string command, Dictionary<string,string> parameters, ReqDel del = null)
		{
			Debug.Log("[Playground.Protocol.Chat.RequestCommand]");
			short reqNum = SetReqIdxObj(del);
			short reqType = (short)ChatType.CHAT_REQ_COMMAND;
			var req = new ChatReqCommand(gKey, pKey);
			req.Command = command;
			req.Parameters = parameters;
			Send(reqNum, reqType, req);
		}

		/// <summary>
		/// Turns a pushed join into one OnChatEvent for every listener, choosing ROOM_JOIN or
		/// CHANNEL_JOIN from the IsRoom flag.
		/// </summary>
		private void HandleMsgChannelJoin(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleMsgChannelJoin]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatMsgChannelJoin chatMsgJoin = TMemoryBuffer.DeSerialize<ChatMsgChannelJoin>(proto);
			string channel = chatMsgJoin.Channel;
			long pKey = chatMsgJoin.PKey;
			string pName = chatMsgJoin.PName;
			if(chatMsgJoin.IsRoom)
			{
				Notify((del)=>{del.OnChatEvent((int)ChatEvent.ROOM_JOIN, channel, pKey, pName);});
			}
			else
			{
				Notify((del)=>{del.OnChatEvent((int)ChatEvent.CHANNEL_JOIN, channel, pKey, pName);});
			}
		}
		
		/// <summary>
		/// Mirrors the join handler, using ROOM_EXIT or CHANNEL_EXIT.
		/// </summary>
		private void HandleMsgChannelLeave(short reqNum, byte[] data, int offset)
		{
			Debug.Log ("[Playground.Protocol.Chat.HandleMsgChannelLeave]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatMsgChannelLeave chatMsgLeave = TMemoryBuffer.DeSerialize<ChatMsgChannelLeave>(proto);
			string channel = chatMsgLeave.Channel;
			long pKey = chatMsgLeave.PKey;
			string pName = chatMsgLeave.PName;
			if(chatMsgLeave.IsRoom)
			{
				Notify((del)=>{del.OnChatEvent((int)ChatEvent.ROOM_EXIT, channel, pKey, pName);});
			}
			else
			{
				Notify((del)=>{del.OnChatEvent((int)ChatEvent.CHANNEL_EXIT, channel, pKey, pName);});
			}
		}
		
		/// <summary>
		/// Each pushed message raises its own OnChatMessage notification. Timestamps are cast from
		/// long to ulong, so a negative value such as -1 becomes 18446744073709551615.
		/// </summary>
		private void HandleMsgChannelMessages(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleMsgChannelMessages]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatMsgChannelMessages chatMsgs = TMemoryBuffer.DeSerialize<ChatMsgChannelMessages>(proto);
			
			foreach(var m in chatMsgs.Messages)
			{
				ChatMsg chatMsg = new ChatMsg();
				chatMsg.Player = new ChatPlayer(m.PName, m.PKey);
				chatMsg.Text = m.Text;
				chatMsg.Data = m.Data;
				chatMsg.Time = (ulong)m.Timestamp;
				chatMsg.Expires = (ulong)m.Expires;
				if(m.IsRoom)
				{
					Notify((del)=>{del.OnChatMessage((int)ChatEvent.ROOM_MESSAGE, m.Channel, chatMsg);});
				}
				else
				{
					Notify((del)=>{del.OnChatMessage((int)ChatEvent.CHANNEL_MESSAGE, m.Channel, chatMsg);});
				}
			}			
		}
		
		/// <summary>
		/// For private messages, the sender's name takes the place of the channel argument passed
		/// to listeners.
		/// </summary>
		private void HandleMsgPrivateMessages(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleMsgPrivateMessages]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatMsgPrivateMessages chatMsgs = TMemoryBuffer.DeSerialize<ChatMsgPrivateMessages>(proto);
			foreach(var m in chatMsgs.Messages)
			{
				ChatMsg chatMsg = new ChatMsg();
				chatMsg.Player = new ChatPlayer(m.PNameSender, m.PKeySender);
				chatMsg.Text = m.Text;
				chatMsg.Data = m.Data;
				chatMsg.Time = (ulong)m.Timestamp;
				chatMsg.Expires = (ulong)m.Expires;
				Notify((del)=>{del.OnChatMessage((int)ChatEvent.PRIVATE_MESSAGE, m.PNameSender, chatMsg);});
			}
		}

		/// <summary>
		/// Both branches pass the server result to the callback; they differ only in the log line.
		/// </summary>
		private void HandlePong(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandlePong]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatPong rsp = TMemoryBuffer.DeSerialize<ChatPong>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			
			if(rsp.Result == Error.NONE)
			{
				Debug.Log("[Playground.Protocol.Chat] Chat Pong Success");
				if(del != null)
				{
					del(Error.NONE);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat] Chat Pong Error");
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}
		
		/// <summary>
		/// Only the result code is forwarded; both arrays given to the callback are null, even on
		/// success.
		/// </summary>
		private void HandleRspChannelJoin(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspChannelJoin]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspChannelJoin rsp = TMemoryBuffer.DeSerialize<ChatRspChannelJoin>(proto);
			ReqChatPlayersMsgsDel del = (ReqChatPlayersMsgsDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			
			if(del != null)
			{
				if(rsp.Result == Error.NONE)
				{
					del(null, null, Error.NONE);
				}
				else
				{
					del(null, null, rsp.Result);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat.HandleRspChannelJoin] Null delegate");
			}
		}
		
		/// <summary>
		/// Removes the pending entry and forwards the server result to the callback, if one was
		/// given.
		/// </summary>
		private void HandleRspChannelLeave(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspChannelLeave]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspChannelLeave rsp = TMemoryBuffer.DeSerialize<ChatRspChannelLeave>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
			}
			else
			{
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}
		
		/// <summary>
		/// Builds players by pairing PKeys[i] with PNames[i], sized by PKeys.Count, so PNames must
		/// be at least as long. If either list is missing, the callback gets a null list together
		/// with the server result.
		/// </summary>
		private void HandleRspChannelMembers(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspChannelMembers]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			
			ChatRspChannelMembers rsp = TMemoryBuffer.DeSerialize<ChatRspChannelMembers>(proto);
			ReqChatPlayersDel del = (ReqChatPlayersDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(del != null)
			{
				if(rsp.Result == Error.NONE)
				{
					if(rsp.PKeys != null && rsp.PNames != null)
					{
						ChatPlayer[] list = new ChatPlayer[rsp.PKeys.Count];
						for(int i=0;i<rsp.PKeys.Count;i++)
						{
							long pKey = rsp.PKeys[i];
							string pName = rsp.PNames[i];
							list[i] = new ChatPlayer(pName, pKey);
						}
						del(list, Error.NONE);
					}
					else
					{
						del(null, rsp.Result);
					}
				}
				else
				{
					del(null, rsp.Result);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat.HandleRspChannelMessages] Null delegate");
			}
		}
		
		/// <summary>
		/// Converts each ChatChannelMessage into a ChatMsg in order. When the result is NONE but
		/// Messages is null, the callback receives a null array with NONE.
		/// </summary>
		private void HandleRspChannelMessages(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[ChatProtocol.HandleRspChannelMessages]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			
			ChatRspChannelMessages rsp = TMemoryBuffer.DeSerialize<ChatRspChannelMessages>(proto);
			ReqChatMsgsDel del = (ReqChatMsgsDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(del != null)
			{
				if(rsp.Result == Error.NONE)
				{
					if(rsp.Messages != null)
					{
						List<ChatChannelMessage> messages = rsp.Messages;
						ChatMsg[] list = new ChatMsg[messages.Count];
						for(int i = 0;i<list.Length;i++)
						{
							long pKey = messages[i].PKey;
							string pName = messages[i].PName;
							list[i] = new ChatMsg();
							list[i].Player = new ChatPlayer(pName, pKey);
							list[i].Text = messages[i].Text;
							list[i].Data = messages[i].Data;
							list[i].Time = (ulong)messages[i].Timestamp;
							list[i].Expires = (ulong)messages[i].Expires;
						}
						del(list, Error.NONE);
					}
					else
					{
						del(null, rsp.Result);
					}
				}
				else
				{
					del(null, rsp.Result);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat.HandleRspChannelMessages] Null delegate");
			}
		}

		/// <summary>
		/// Any failure result is reported to the callback as ACCOUNT_INVALID_CREDENTIALS rather
		/// than the server's own code. Listeners hear OnChatConnected only on success, after the
		/// callback has run.
		/// </summary>
		private void HandleRspLogin(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspLogin] <<<");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			
			ChatRspLogin rsp = TMemoryBuffer.DeSerialize<ChatRspLogin>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove(reqNum);
			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
				Notify((listener) => {listener.OnChatConnected();});
			}
			else
			{
				if(del != null)
				{
					del(Error.ACCOUNT_INVALID_CREDENTIALS);
				}
			}
			
			Debug.Log("[Playground.Protocol.Chat.HandleRspLogin] Result: " + rsp.Result + ">>>");
		}
		
		/// <summary>
		/// After a successful logout, the callback runs first and then every listener gets
		/// OnChatDisconnected with the NONE result.
		/// </summary>
		private void HandleRspLogout(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspLogout]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspLogout rsp = TMemoryBuffer.DeSerialize<ChatRspLogout>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
				Notify((listener) => {listener.OnChatDisconnected(rsp.Result);});
			}
			else
			{
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}
		
		/// <summary>
		/// Each ChatPrivateMessage becomes a ChatMsg whose player is the sender, with the same
		/// long-to-ulong time conversion as channel messages.
		/// </summary>
		private void HandleRspPrivateMessages(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspPrivateMessages]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			
			ChatRspPrivateMessages rsp = TMemoryBuffer.DeSerialize<ChatRspPrivateMessages>(proto);
			ReqChatMsgsDel del = (ReqChatMsgsDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			
			if(del != null)
			{
				if(rsp.Result == Error.NONE)
				{
					if(rsp.Messages != null)
					{
						List<ChatPrivateMessage> messages = rsp.Messages;
						ChatMsg[] list = new ChatMsg[messages.Count];
						for(int i = 0;i<list.Length;i++)
						{
							long pKey = messages[i].PKeySender;
							string pName = messages[i].PNameSender;
							list[i] = new ChatMsg();
							list[i].Player = new ChatPlayer(pName, pKey);
							list[i].Text = messages[i].Text;
							list[i].Data = messages[i].Data;
							list[i].Time = (ulong)messages[i].Timestamp;
							list[i].Expires = (ulong)messages[i].Expires;
						}
						del(list, Error.NONE);
					}
					else
					{
						del(null, rsp.Result);
					}
				}
				else
				{
					del(null, rsp.Result);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat.Chat.Protocol.HandleRspPrivateMessages] Null delegate");
			}
		}
		
		/// <summary>
		/// Same mapping as the private messages reply, but for the reply to a request filtered by
		/// sender.
		/// </summary>
		private void HandleRspPrivateMessagesFromPlayer(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspPrivateMessagesFromPlayer]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspPrivateMessagesFromPlayer rsp = TMemoryBuffer.DeSerialize<ChatRspPrivateMessagesFromPlayer>(proto);
			ReqChatMsgsDel del = (ReqChatMsgsDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			
			if(del != null)
			{
				if(rsp.Result == Error.NONE)
				{
					if(rsp.Messages != null)
					{
						List<ChatPrivateMessage> messages = rsp.Messages;
						ChatMsg[] list = new ChatMsg[messages.Count];
						for(int i = 0;i<list.Length;i++)
						{
							long pKey = messages[i].PKeySender;
							string pName = messages[i].PNameSender;
							list[i] = new ChatMsg();
							list[i].Player = new ChatPlayer(pName, pKey);
							list[i].Text = messages[i].Text;
							list[i].Data = messages[i].Data;
							list[i].Time = (ulong)messages[i].Timestamp;
							list[i].Expires = (ulong)messages[i].Expires;
						}
						del(list, Error.NONE);
					}
					else
					{
						del(null, rsp.Result);
					}
				}
				else
				{
					del(null, rsp.Result);
				}
			}
			else
			{
				Debug.Log("[Playground.Protocol.Chat.Chat.Protocol.HandleRspPrivateMessages] Null delegate");
			}
		}
		
		/// <summary>
		/// Removes the pending entry and forwards the server result to the send callback.
		/// </summary>
		private void HandleRspChannelSendMessage(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspChannelSendMessage]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspChannelSendMessage rsp = TMemoryBuffer.DeSerialize<ChatRspChannelSendMessage>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);

			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
			}
			else
			{
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}
		
		/// <summary>
		/// Removes the pending entry and forwards the server result to the private send callback.
		/// </summary>
		private void HandleRspPrivateSendMessage(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspPrivateSendMessage]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspPrivateSendMessage rsp = TMemoryBuffer.DeSerialize<ChatRspPrivateSendMessage>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
			}
			else
			{
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}
		
		/// <summary>
		/// Removes the pending entry and forwards the command result to the callback.
		/// </summary>
		private void HandleRspCommand(short reqNum, byte[] data, int offset)
		{
			Debug.Log("[Playground.Protocol.Chat.HandleRspCommand]");
			TMemoryBuffer trans = new TMemoryBuffer(data, offset);
			TCompactProtocol proto = new TCompactProtocol(trans);
			ChatRspCommand rsp = TMemoryBuffer.DeSerialize<ChatRspCommand>(proto);
			ReqDel del = (ReqDel)reqTable [reqNum];
			reqTable.Remove (reqNum);
			if(rsp.Result == Error.NONE)
			{
				if(del != null)
				{
					del(Error.NONE);
				}
			}
			else
			{
				if(del != null)
				{
					del(rsp.Result);
				}
			}
		}

		/// <summary>
		/// Writes the 5-byte header with the binary protocol and then the body with the compact
		/// protocol into the same memory buffer. For example, version 2 and request 7 start the
		/// frame with bytes 02 00 07, followed by the two-byte type. The websocket must already
		/// exist when this is called.
		/// </summary>
		private void Send(short reqNum, short reqType, TAbstractBase req)
		{
			TMemoryBuffer trans = new TMemoryBuffer();
			TBinaryProtocol protFixed = new TBinaryProtocol(trans);
			protFixed.WriteByte(ChatProtocolVersion);
			protFixed.WriteI16(reqNum);
			protFixed.WriteI16(reqType);
			TCompactProtocol protCompact = new TCompactProtocol(trans);
			req.Write (protCompact);
			mClient.Send(trans.GetBuffer(), null);
		}
	}
}
