using UnityEngine;
using System;

using Playground.Utils;
using Playground.Protocol;


namespace Playground.App
{
    /// <summary>
    /// Playground class that represents a Game instance.
    /// </summary>
    public class Game : Notifier<IGameDelegate>, Protocol.IGameDelegate
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public Game() 
        {
            // Registration happens in the constructor, so Manager.Instance and its ProtoGame must
            // exist before any Game is created.
            Manager.Instance.ProtoGame.Register(this);
        }
        /// <summary>
        /// Constructor with data
        /// </summary>
        /// <param name="game">Data InfoGame</param>
        /// <param name="profile">serialized GameProfile data object</param>
        public Game(InfoGame game, byte[] profile) 
        {
            Manager.Instance.ProtoGame.Register(this);
            // Runs after registration, so a server update arriving now still reaches this
            // instance; null game or profile leaves that part unset.
            Update(game, profile);
        }

        #endregion Constructor

        #region Members

        /// <summary>
        /// Gets or sets the data info of the game instance.
        /// </summary>
        public InfoGame Info
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the game profile data of the game instance. The type 
        /// of this object gets determined when retrieved from the server 
        /// during initialization or sync operations.
        /// </summary>
        public object Profile
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version of the game instance protocol data.
        /// </summary>
        public string Version
        {
            get;
            set;
        }

        #endregion Members

        #region Methods
        /// <summary>
        /// Requests the full info and profile of the game instance from the server.
        /// </summary>
        /// <param name="del">Response delegate</param>
        public void Sync(ReqDel del = null)
        {
            var self = this;
            // The delegate receives err even on failure, and runs before OnGameUpdated. Update is
            // applied whatever err is, but null data from a failed call changes nothing.
            Manager.Instance.ProtoGame.RequestProfile("public", (game, profile, err) => {
                var updated = self.Update(game, profile);
                if (del != null)
                    del(err);
                if (updated)
                    self.Notify(d => d.OnGameUpdated(self));
            });
        }

        /// <summary>
        /// Sends a script request to the game instance.
        /// </summary>
        /// <param name="type">The name of the script request method to execute</param>                
        public void ScriptRequest(string type)
        {
            var self = this;
            Manager.Instance.ProtoGame.RequestScriptRequest(
                type,
                null,
                (typeOut, dataOut, gameOut, profileOut, err) =>
                {
                    if (err == Error.OK)
                    {
                        // Responses with an error are dropped with no callback, since this
                        // overload takes no delegate.
                        var updated = self.Update(gameOut, profileOut);
                        if (updated)
                            self.Notify(d => d.OnGameUpdated(self));
                    }
                }
            );
        }

        /// <summary>
        /// Generic script request which receives a datagram from the game instance.
        /// </summary>
        /// <typeparam name="T">Custom type which should be the one expected by the server. Backend and frontend sides of the game using the same library should have the same type, normally a [Serializable] or [MessagePackObject] annotated class</typeparam>
        /// <param name="type">The name of the script request method to execute</param>
        /// <param name="del">Response delegate</param>                
        public void ScriptRequest<T>(string type, ReqScriptRequestDel<T> del) where T : class
        {
            var self = this;
            Manager.Instance.ProtoGame.RequestScriptRequest(
                type,
                null,
                (typeOut, dataOut, gameOut, profileOut, err) =>
                {
                    if (err == Error.OK)
                    {
                        var updated = self.Update(gameOut, profileOut);
                        // Update runs before deserializing the reply, so the new state is in place
                        // when del sees the result. del must be non-null; it is called without a
                        // check.
                        T res = Manager.Driver.Deserialize<T>(Category.GAME, typeOut, dataOut);
                        del(typeOut, res, err);
                        if (updated)
                            self.Notify(d => d.OnGameUpdated(self));
                    }
                    else
                        del(type, null, err);
                }
            );
        }

        /// <summary>
        /// Generic script request which sends a datagram to the game instance.
        /// </summary>
        /// <typeparam name="T">Custom type which should be the one expected by the server. Backend and frontend sides of the game using the same library should have the same type, normally a [Serializable] or [MessagePackObject] annotated class</typeparam>
        /// <param name="type">The name of the script request method to execute</param>
        /// <param name="args">Datagram to send. It will be serialized with the Driver, so it may use [Serializable] or [MessagePackObject] annotated types.</param>
        public void ScriptRequest<T>(string type, T args) where T : class
        {
            var self = this;
            // Serialization happens before the request is sent, so a serializer exception escapes
            // to the caller and nothing is sent.
            byte[] data = Manager.Driver.Serialize<T>(args);
            Manager.Instance.ProtoGame.RequestScriptRequest(
                type,
                data,
                (typeOut, dataOut, gameOut, profileOut, err) =>
                {
                    if (err == Error.OK)
                    {
                        var updated = self.Update(gameOut, profileOut);
                        if (updated)
                            self.Notify(d => d.OnGameUpdated(self));
                    }
                }
            );
        }

        /// <summary>                
        /// Generic script request which sends a datagram to the game instance and receives another one.
        /// </summary>
        /// <typeparam name="T1">Custom type of datagram sent to the server. Backend and frontend sides of the game using the same library should have the same type, normally a [Serializable] or [MessagePackObject] annotated class</typeparam>
        /// <typeparam name="T2">Custom type of datagram that should be returned by the server. Backend and frontend sides of the game using the same library should have the same type, normally a [Serializable] or [MessagePackObject] annotated class</typeparam>
        /// <param name="type">The name of the script request method to execute</param>
        /// <param name="args">Datagram to send. It will be serialized with the Driver, so it may use [Serializable] or [MessagePackObject] annotated types.</param>
        /// <param name="del">Response delegate</param>                
        public void ScriptRequest<T1, T2>(string type, T1 args, ReqScriptRequestDel<T2> del)  where T1 : class  where T2 : class
        {
            var self = this;
            byte[] data = Manager.Driver.Serialize<T1>(args);
            Manager.Instance.ProtoGame.RequestScriptRequest(
                type,
                data,
                (typeOut, dataOut, gameOut, profileOut, err) =>
                {
                    if (err == Error.OK)
                    {
                        var updated = self.Update(gameOut, profileOut);
                        // Same order as the single-type version: state is updated, del gets the
                        // result, then OnGameUpdated fires.
                        T2 res = Manager.Driver.Deserialize<T2>(Category.GAME, typeOut, dataOut);
                        del(typeOut, res, err);
                        if (updated)
                            self.Notify(d => d.OnGameUpdated(self));
                    }
                    else
                        del(type, null, err);
                });
        }

        /// <summary>
        /// Sends a datagram to the game instance script server. The latter receives the initiative in this case, and should have a registered message handler.
        /// </summary>
        /// <param name="type">The name of the script message to execute</param>
        public void ScriptMessage(string type)
        {
            // Fire-and-forget: no response delegate, and this instance is not updated from any
            // reply.
            Manager.Instance.ProtoGame.RequestScriptMessage(type, null);
        }
        /// <summary>
        /// Sends a datagram to the game instance script server. The latter receives the initiative in this case, and should have a registered message handler.
        /// </summary>
        /// <typeparam name="T">Custom type of datagram sent to the server. Backend and frontend sides of the game using the same library should have the same type, normally a [Serializable] or [MessagePackObject] annotated class</typeparam>
        /// <param name="type">The name of the script message to execute</param>
        /// <param name="args">Datagram to send. It will be serialized with the Driver, so it may use [Serializable] or [MessagePackObject] annotated types.</param>
        public void ScriptMessage<T>(string type, T args)
        {
            // Unlike the other generic overloads T has no class constraint, so value types are
            // accepted too.
            byte[] data = Manager.Driver.Serialize<T>(args);
            Manager.Instance.ProtoGame.RequestScriptMessage(type, data);
        }
        /// <summary>
        /// Updates game instance's info/profile data (if not null).
        /// </summary>
        /// <param name="info">Info data</param>
        /// <param name="profile">Serialized instance profile data</param>
        /// <returns>True if has actually changed</returns>
        public bool Update(InfoGame info, byte[] profile)
        {
            // Reports change whenever either part is present, even if equal to the current value,
            // so listeners may get OnGameUpdated with nothing different.
            var changed = false;
            if (info != null)
            {
                Info = info;
                changed = true;
            }
            if (profile != null)
            {
                // The profile is always deserialized under the fixed type name "profile", so its
                // runtime type depends on how the driver maps that name.
                Profile = Manager.Driver.Deserialize(Category.GAME, "profile", profile);
                changed = true;
            }
            return changed;
        }

        #endregion Methods

        #region Callbacks

        #region IGameDelegate Implementation

        /// <summary>
        /// Callback when the game is shutting down
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="time">Time left before shutdown</param>
        public void OnGameShuttingDown(string msg, long time)
        {
            Notify(d => d.OnGameShuttingDown(msg, time));
        }

        /// <summary>
        /// Callback when an announcement has been sent for this game instance
        /// </summary>
        /// <param name="msg">Announcement</param>
        public void OnGameAnnouncement(string msg)
        {
            // Null announcements are dropped; empty strings still go through.
            if (msg != null)
                Notify(d => d.OnGameAnnouncement(msg));
        }

        /// <summary>
        /// Callback when this game instance receives a dispatched datagram
        /// </summary>
        /// <param name="type">Datagram type</param>
        /// <param name="data">Serialized datagram (usual driver usage), can be null</param>
        public void OnGameDispatch(string type, byte[] data)
        {
            object args = null;
            // Delegates get null args for a datagram with no payload instead of a deserialize call
            // on null.
            if (data != null)
                args = Manager.Driver.Deserialize(Category.GAME, type, data);
            Notify(d => d.OnGameDispatch(type, args));
        }

        /// <summary>
        /// Callback when there is some game update
        /// </summary>
        /// <param name="info">Game info</param>
        /// <param name="data">Serialized update data</param>
        public void OnGameUpdate(InfoGame info, byte[] data)
        {
            // The data buffer is treated as a serialized profile, so each update replaces Profile
            // wholesale.
            if (Update(info, data))
                Notify(d => d.OnGameUpdated(this));
        }
        #endregion IGameDelegate Implementation
        #endregion Callbacks
    }
}
