using UnityEngine;
using System;
using System.Collections.Generic;

using Playground.Utils;
using Playground.Protocol;

namespace Playground.App
{
    /// <summary>
    /// Bridges the low-level chat protocol to app delegates. Every request method checks mReady
    /// first; when not ready, most answer the delegate at once with Error.INVALID_STATE instead of
    /// sending anything.
    /// </summary>
    public class Chat : Notifier<IChatDelegate>, Protocol.IChatDelegate
    {
        #region Members

        /// <summary>
        /// Per-room time of the newest message seen, used by CacheStatus to tell whether a message
        /// was already shown and saved to PlayerPrefs by SaveChatCache.
        /// </summary>
        Dictionary<string, ulong> mCacheRoom;
        Dictionary<string, ulong> mCacheChannel;
        bool mReady;
        /// <summary>
        /// Newest private message time seen; private messages share one value because they have no
        /// room or channel name.
        /// </summary>
        ulong mCachePM;

        /// <summary>
        /// Counts consecutive failed logins during auto-reconnect; reset to 0 on a successful login
        /// or once the limit is hit.
        /// </summary>
        int mReconnectAttempts;
        public float ReconnectTime; //seconds to wait after receiving a disconnect from server before reconnecting

        #endregion Members

        #region Constructor

        public Chat(Protocol.Chat protocol)
            : base()
        {
            CacheMessages = true;
            mCacheRoom = new Dictionary<string, ulong>();
            mCacheChannel = new Dictionary<string, ulong>();
            mCachePM = 0;

            AutoReconnect = true;
            ReconnectTime = 5f;
            mReconnectAttempts = 0;
            MaxReconnectAttempts = 5;

            mReady = false;

            // With a null protocol this instance never receives OnChatConnected, so mReady stays
            // false and every request fails with INVALID_STATE.
            if (protocol != null)
                protocol.Register(this);
            else
                Debug.LogError("[Plaground.App.Chat] Chat instance created with a null protocol object.");
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Requests a login to the chat server. 
        /// </summary>
        /// <param name="del"></param>
        public void Login(ReqDel del = null)
        {
            // Login is the only request gated on not being ready; a second login while connected
            // reports INVALID_STATE. Reconnect relies on this gate too, since it calls Login only
            // after mReady has been cleared.
            if (!mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string playerName = Manager.LocalPlayer.Info.Name;
                string url = Manager.ChatIP;
                Manager.Instance.ProtoChat.RequestLogin(url, gKey, pKey, playerName, del);

            }
            else if (del != null)
                del(Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests a logout from the chat server.
        /// </summary>
        /// <param name="del"></param>
        public void Logout(ReqDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestLogout(gKey, pKey, del);
            }
            else if (del != null)
                del(Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests login on a chat room.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="del">Response delegate.</param>
        public void RoomJoin(string room, ReqChatPlayersMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string playerName = Manager.LocalPlayer.Info.Name;
                Manager.Instance.ProtoChat.RequestRoomJoin(gKey, pKey, playerName, room, del);
            }
            else if (del != null)
                del(null, null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests logout from a chat room.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="del">Response delegate.</param>
        public void RoomLeave(string room, ReqDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string playerName = Manager.LocalPlayer.Info.Name;
                Manager.Instance.ProtoChat.RequestRoomLeave(gKey, pKey, playerName, room, del);
            }
            else if (del != null)
                del(Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests all messages from a chat room.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="del">Response delegate.</param>
        public void RoomMessages(string room, ReqChatMsgsDel del = null)
        {
            // Passing 0 as start selects the (string, long, ReqChatMsgsDel) overload, so this asks
            // for messages from timestamp 0 onward.
            RoomMessages(room, 0, del);
        }
        /// <summary>
        /// Requests a set of messages from a chat room, starting from a specific timestamp.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="start">Starting timestamp.</param>
        /// <param name="del">Response delegate.</param>
        public void RoomMessages(string room, long start = 0, ReqChatMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestRoomMessages(gKey, pKey, room, start, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests the players currently in a room.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="del">Response delegate.</param>
        public void RoomMembers(string room, ReqChatPlayersDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestRoomMembers(gKey, pKey, room, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Sends a message to a chat room.
        /// </summary>
        /// <param name="room">Room name.</param>
        /// <param name="message">Message text.</param>
        /// <param name="data">Message data.</param>
        /// <param name="timestamp">Message timestamp.</param>
        /// <param name="expires">Message expire time.</param>
        /// <param name="del">Response delegate.</param>
        public void SendRoomMessage(string room, string message, byte[] data, long timestamp = 0, long expires = 60*60*24*2, ReqDel del = null)
        {
            // Unlike the other requests, a send while not ready is dropped silently and del is
            // never called, so callers cannot rely on a response here.
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string name = Manager.LocalPlayer.Info.Name;

                Manager.Instance.ProtoChat.RequestSendRoomMessage(gKey, pKey, name, room, message, data, timestamp, expires, del);
            }
        }

        /// <summary>
        /// Requests login on a chat channel. 
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="del">Response delegate.</param>
        public void ChannelJoin(string channel, ReqChatPlayersMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string playerName = Manager.LocalPlayer.Info.Name;
                Manager.Instance.ProtoChat.RequestChannelJoin(gKey, pKey, playerName, channel, del);
            }
            else if (del != null)
                del(null, null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests all messages from a chat channel.
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="del">Response delegate.</param>
        public void ChannelMessages(string channel, ReqChatMsgsDel del = null)
        {
            // The literal 0 is an int, so this resolves to the overload that takes amount, not the
            // one that takes a long start; it sends amount 0 with start 0.
            ChannelMessages(channel, 0, del);
        }
        /// <summary>
        /// Requests a set of messages from a chat channel.
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="amount">Maximum amount of messages.</param>
        /// <param name="start">Starting timestamp.</param>
        /// <param name="del">Response delegate.</param>
        public void ChannelMessages(string channel, int amount, long start = 0, ReqChatMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestChannelMessages(gKey, pKey, channel, amount, start, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }
        /// <summary>
        /// Requests a set of messages from a chat channel.
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="start">Starting timestamp.</param>
        /// <param name="del">Response delegate.</param>
        public void ChannelMessages(string channel, long start = 0, ReqChatMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestChannelMessages(gKey, pKey, channel, start, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Requests the players currently in a channel.
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="del">Response delegate.</param>
        public void ChannelMembers(string channel, ReqChatPlayersDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestChannelMembers(gKey, pKey, channel, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Sends a message to a chat channel.
        /// </summary>
        /// <param name="channel">Channel name.</param>
        /// <param name="message">Message text.</param>
        /// <param name="data">Message data.</param>
        /// <param name="timestamp">Message timestamp.</param>
        /// <param name="expires">Message expire time.</param>
        /// <param name="del">Response delegate.</param>
        public void SendChannelMessage(string channel, string message, byte[] data, long timestamp = 0, long expires = 60*60*24*2, ReqDel del = null)
        {
            // As with room sends, nothing is sent and del is never invoked when not ready.
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string name = Manager.LocalPlayer.Info.Name;

                Manager.Instance.ProtoChat.RequestSendChannelMessage(gKey, pKey, name, channel, message, data, timestamp, expires, del);
            }
        }

        /// <summary>
        /// Requests all private messages.
        /// </summary>
        /// <param name="del">Response delegate.</param>
        public void PrivateMessages(ReqChatMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                // The 0 passed here is the starting timestamp, so all private messages are
                // requested.
                Manager.Instance.ProtoChat.RequestPrivateMessages(gKey, pKey, 0, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }
        /// <summary>
        /// Requests a set of messages sent from a specific player.
        /// </summary>
        /// <param name="from">Player's key.</param>
        /// <param name="del">Response delegate.</param>
        public void PrivateMessages(long from, ReqChatMsgsDel del = null)
        {
            // Literal 0 binds to start because the only two-long overload is the one below.
            PrivateMessages(from, 0, del);
        }
        /// <summary>
        /// Requests a set of messages from a specific player, starting from a specific timestamp.
        /// </summary>
        /// <param name="from">Player's key.</param>
        /// <param name="start">Starting timestamp.</param>
        /// <param name="del">Response delegate.</param>
        public void PrivateMessages(long from, long start, ReqChatMsgsDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                Manager.Instance.ProtoChat.RequestPrivateMessagesFromPlayer(gKey, pKey, from, start, del);
            }
            else if (del != null)
                del(null, Error.INVALID_STATE);
        }

        /// <summary>
        /// Sends a private message.
        /// </summary>
        /// <param name="to">Recipient player.</param>
        /// <param name="message">Message text.</param>
        /// <param name="data">Message data.</param>
        /// <param name="expires">Message expire time.</param>
        /// <param name="del">Response delegate.</param>
        public void SendPrivateMessage(ChatPlayer to, string message, byte[] data, long expires = 60 * 60 * 24 * 2, ReqDel del = null)
        {
            // to is dereferenced for its Key, so a null recipient throws here once the chat is
            // ready.
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string name = Manager.LocalPlayer.Info.Name;

                Manager.Instance.ProtoChat.RequestSendPrivateMessage(gKey, pKey, to.Key, name, message, data, expires, del);

                // The server does not return one's own private message, so a local copy marked
                // IsEcho is raised to delegates right away. It is stamped with the server clock
                // rather than the device clock so it sorts with received messages.
                ChatMsg msg = new ChatMsg();
                msg.Data = data;
                msg.Text = message;
                // expires is cast to ulong unchecked, so a negative value becomes a very large
                // expiry on the local copy.
                msg.Expires = (ulong)expires;
                msg.IsEcho = true;
                msg.Time = (ulong)Manager.ServerNowUtc;
                msg.Player = new ChatPlayer(Manager.LocalPlayer.Name, Manager.LocalPlayer.Key);
                Notify(d => d.OnChatPrivateMessage(msg));
            }
        }

        /// <summary>
        /// Sends a private message.
        /// </summary>
        /// <param name="to">Recipient's player key.</param>
        /// <param name="message">Message text.</param>
        /// <param name="data">Message data.</param>
        /// <param name="expires">Message expire time.</param>
        /// <param name="del">Response delegate.</param>
        public void SendPrivateMessage(long to, string message, byte[] data, long expires = 60 * 60 * 24 * 2, ReqDel del = null)
        {
            if (mReady)
            {
                long gKey = Manager.LocalGame.Info.GKey;
                long pKey = Manager.LocalPlayer.Info.PKey;
                string name = Manager.LocalPlayer.Info.Name;

                Manager.Instance.ProtoChat.RequestSendPrivateMessage(gKey, pKey, to, name, message, data, expires, del);

                ChatMsg msg = new ChatMsg();
                msg.Data = data;
                msg.Text = message;
                msg.Expires = (ulong)expires;
                msg.IsEcho = true;
                msg.Time = (ulong)Manager.ServerNowUtc;
                msg.Player = new ChatPlayer(Manager.LocalPlayer.Name, Manager.LocalPlayer.Key);
                Notify(d => d.OnChatPrivateMessage(msg));
            }
        }

        #endregion Methods

        #region Callbacks


        #region IChatDelegate Implementation

        /// <summary>
        /// Called when the chat is ready to exchange messages.
        /// </summary>
        public void OnChatConnected()
        {
            // Set before notifying so delegates reacting to OnChatReady can already make requests.
            mReady = true;
            Notify(d => d.OnChatReady() );
        }

        /// <summary>
        /// Called when the connection is terminated.
        /// </summary>
        /// <param name="error"></param>
        public void OnChatDisconnected(Error error)
        {
            // Evaluated before mReady is cleared: only a session that had actually connected
            // triggers auto-reconnect. A disconnect during a failed login leaves the retry to
            // Reconnect's own callback.
            bool shouldReconnect = mReady && AutoReconnect && (mReconnectAttempts < MaxReconnectAttempts) && Manager.IsOnline;

            // Cleared before Close so any callback fired during Close sees the chat as not ready.
            mReady = false;
            if (Manager.Instance != null && Manager.Instance.ProtoChat != null)
                Manager.Instance.ProtoChat.Close();

            // Reconnect is scheduled before delegates are notified; the flag passed to them tells
            // them a retry is pending.
            if (shouldReconnect)
            {
                if (ReconnectTime <= 0)
                    Reconnect();
                else
                    DoReconnectTimer();
            }
            Notify(d => d.OnChatDisconnected(error, shouldReconnect));
        }

        /// <summary>
        /// Called when a generic error happens.
        /// </summary>
        /// <param name="error"></param>
        public void OnChatError(Error error)
        {
            Notify(d => d.OnChatError(error));
            // Every error is treated as fatal: delegates get OnChatError first, then the full
            // disconnect and reconnect path runs.
            OnChatDisconnected(error);
        }

        /// <summary>
        /// Called when a chat message is received.
        /// </summary>
        /// <param name="type">Type of chat message, private, channel or room.</param>
        /// <param name="src">Origin of the chat message, channel or room name for channel and room messages.</param>
        /// <param name="msg">Chat message instance.</param>
        public void OnChatMessage(int type, object src, ChatMsg msg)
        {
            // Unknown type values fall through and are dropped. For room and channel messages src
            // must be a string or the cast throws.
            switch ((ChatMessages)type)
            {
                case ChatMessages.PRIVATE:
                    Notify(d => d.OnChatPrivateMessage(msg));
                    break;
                case ChatMessages.CHANNEL:
                    Notify(d => d.OnChatChannelMessage((string)src, msg));
                    break;
                case ChatMessages.ROOM:
                    Notify(d => d.OnChatRoomMessage((string)src, msg));
                    break;
            }
        }

        /// <summary>
        /// Called when a chat event happens.
        /// </summary>
        /// <param name="type">Type of the chat event, channel or room join or leave.</param>
        /// <param name="src">Room or channel name.</param>
        /// <param name="pKey">Player key who triggered the event.</param>
        /// <param name="name">Player nickname who triggered the event.</param>
        public void OnChatEvent(int type, string src, long pKey, string name)
        {
            // Built once and shared by whichever branch runs; unknown event types are ignored.
            ChatPlayer player = new ChatPlayer(name, pKey);
            switch ((ChatEvents)type)
            {
                case ChatEvents.CHANNEL_JOIN:
                    Notify(d => d.OnChatChannelJoin(src, player));
                    break;
                case ChatEvents.CHANNEL_LEAVE:
                    Notify(d => d.OnChatChannelLeave(src, player));
                    break;
                case ChatEvents.ROOM_JOIN:
                    Notify(d => d.OnChatRoomJoin(src, player));
                    break;
                case ChatEvents.ROOM_LEAVE:
                    Notify(d => d.OnChatRoomLeave(src, player));
                    break;
            }


        }
        #endregion IChatDelegate Implementation
        #endregion Callbacks

        #region Caching

        public bool CacheMessages
        {
            get;
            set;
        }

        /// <summary>
        /// Keeps only the newest time per name, so messages cached out of order never move the mark
        /// backwards. name is ignored for Private. The CacheMessages flag is not checked here.
        /// </summary>
        public void CacheMessage(ChatMsg msg, ChatCacheType chatCacheType, string name = "")
        {
            // A null message is ignored here, but CacheStatus would throw on one.
            if (msg == null) return;
            switch (chatCacheType)
            {
                case ChatCacheType.Channel:
                    {
                        if (!mCacheChannel.ContainsKey(name))
                            mCacheChannel.Add(name, msg.Time);
                        else if (mCacheChannel[name] < msg.Time)
                            mCacheChannel[name] = msg.Time;
                    }
                    break;
                case ChatCacheType.Private:
                    {
                        if (mCachePM < msg.Time)
                            mCachePM = msg.Time;
                    }
                    break;
                case ChatCacheType.Room:
                    {
                        if (!mCacheRoom.ContainsKey(name))
                            mCacheRoom.Add(name, msg.Time);
                        else if (mCacheRoom[name] < msg.Time)
                            mCacheRoom[name] = msg.Time;
                    }
                    break;
            }
        }

        /// <summary>
        /// True when msg is no newer than the cached mark. An equal time counts as seen, so a
        /// different message sharing the same time as the mark also reads as cached. Names never
        /// cached always return false.
        /// </summary>
        public bool CacheStatus(ChatMsg msg, ChatCacheType chatCacheType, string name = "")
        {
            switch (chatCacheType)
            {
                case ChatCacheType.Channel:
                    {
                        if (mCacheChannel.ContainsKey(name))
                            return (mCacheChannel[name] >= msg.Time);
                        else
                            return false;
                    }
                case ChatCacheType.Private:
                    {
                        return (mCachePM >= msg.Time);
                    }
                case ChatCacheType.Room:
                    {
                        if (mCacheRoom.ContainsKey(name))
                            return (mCacheRoom[name] >= msg.Time);
                        else return false;
                    }
            }
            return false;
        }

        /// <summary>
        /// Entries already in memory win over stored values, so a load after caching newer times
        /// does not overwrite them. A missing key falls back to "0", meaning nothing seen. A stored
        /// value that is not a valid unsigned number makes Convert.ToUInt64 throw.
        /// </summary>
        public void LoadChatCache(string[] rooms, string[] channels)
        {
            foreach (string channel in channels)
            {
                if (!mCacheChannel.ContainsKey(channel))
                    mCacheChannel.Add(channel, System.Convert.ToUInt64(PlayerPrefs.GetString("PlaygroundChatCacheChannel-" + channel, "0")));
            }

            foreach (string room in rooms)
            {
                if (!mCacheRoom.ContainsKey(room))
                    mCacheRoom.Add(room, System.Convert.ToUInt64(PlayerPrefs.GetString("PlaygroundChatCacheRoom-" + room, "0")));
            }
            // The private mark, unlike the room and channel ones, is always overwritten from
            // storage.
            mCachePM = System.Convert.ToUInt64(PlayerPrefs.GetString("PlaygroundChatCachePrivate", "0"));
        }

        /// <summary>
        /// Writes every name held in memory, including those added by CacheMessage and never
        /// loaded. Values are stored as strings because PlayerPrefs has no 64-bit integer type.
        /// PlayerPrefs.Save is not called here.
        /// </summary>
        public void SaveChatCache()
        {
            foreach (KeyValuePair<string, ulong> cache in mCacheChannel)
            {
                PlayerPrefs.SetString("PlaygroundChatCacheChannel-" + cache.Key, cache.Value.ToString());
            }

            foreach (KeyValuePair<string, ulong> cache in mCacheRoom)
            {
                PlayerPrefs.SetString("PlaygroundChatCacheRoom-" + cache.Key, cache.Value.ToString());
            }
            PlayerPrefs.SetString("PlaygroundChatCachePrivate", mCachePM.ToString());
        }

        /// <summary>
        /// Only PlayerPrefs keys are deleted; the in-memory marks stay, so a later SaveChatCache
        /// writes them back.
        /// </summary>
        public void ClearChatCache(string[] rooms, string[] channels)
        {
            foreach (string channel in channels)
            {
                PlayerPrefs.DeleteKey("PlaygroundChatCacheChannel-" + channel);
            }

            foreach (string room in rooms)
            {
                PlayerPrefs.DeleteKey("PlaygroundChatCacheRoom-" + room);
            }
            PlayerPrefs.DeleteKey("PlaygroundChatCachePrivate");
        }

        #endregion Caching

        #region Reconnection

        public int MaxReconnectAttempts
        {
            get;
            set;
        }

        public bool AutoReconnect
        {
            get;
            set;
        }

        public bool IsConnected
        {
            get { return mReady; }
        }

        /// <summary>
        /// Called from the timer or directly when ReconnectTime is 0. Each failed login schedules
        /// another timer, so up to MaxReconnectAttempts logins are made before giving up.
        /// </summary>
        void Reconnect()
        {
            if (mReconnectAttempts < MaxReconnectAttempts && Manager.IsOnline && !mReady)
            {
                // Incremented before the login so an attempt still in flight counts against the
                // limit.
                mReconnectAttempts++;
                this.Login((Error err) =>{
                    if (err == Error.OK)
                        mReconnectAttempts = 0;
                    else
                        DoReconnectTimer();
                });
            }
            else
            {
                // Reached on giving up, going offline or being already ready. The last case also
                // sends a NET_RECONN_FAILED notice even though the chat is connected.
                mReconnectAttempts = 0;
                Notify(d => d.OnChatDisconnected(Error.NET_RECONN_FAILED, false));
            }
        }

        void DoReconnectTimer()
        {
            var self = this;
            // The check runs on Unity's main thread after ReconnectTime seconds. It re-reads
            // mReady and AutoReconnect then, so a manual login or disabling auto-reconnect during
            // the wait cancels the retry.
            ThreadQueue.QueueOnMainThread(() =>
            {
                if (!self.mReady && self.AutoReconnect)
                    self.Reconnect();
            }, ReconnectTime);
        }

        #endregion Recconection
    }
}
