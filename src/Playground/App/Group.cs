using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Playground.Protocol;

namespace Playground.App
{
	public class Group
	{
		/** The holder over the group profile data */
		public object Profile = null;
		/** The holder of the group information */
		private InfoGroup pInfo = null;
		/** The holder of the group properties */
		private HybridDictionary pGroupProps = null;

 		/** The list instances of groups */
        private static Dictionary<string, Group> mInstances = new Dictionary<string, Group>();

		public delegate void ReqGroupDel(Group group, Error err);

 		public Group(PayloadGroup group)
		{
			Update(group);
		}
		
		public static Group Instance(string name)
		{
			Group group = null;
			mInstances.TryGetValue(name, out group);
			return group;
		}
        /** The instance of groups */
        public static Dictionary<string, Group> Instances()
		{
			return mInstances;
		}
	
		/// <summary>
		/// Unregister only sends a request while online, and entries leave the cache only in its
		/// success callback. This method replaces the dictionary outright, so nothing stays cached
		/// even if those requests fail or are never sent.
		/// </summary>
		public static void OnReset()
		{
			// Unregister never removes from mInstances synchronously, so iterating the live
			// dictionary here does not modify it during enumeration.
			foreach(Group group in mInstances.Values)
				Unregister(group.Name);
			
			mInstances = new Dictionary<string, Group>();
		}
	
		/**
	     * Creates a new request to create a new group
	     *
	     * @param const string& name The name of the new group
	     * @param const string& type The type of the new group
	     *
	     * @see Profile
	     * @see ReqGroupDel
	     */
		public static void CreateRequest(string name, string type)
		{
			CreateRequest<object, object>(name, type, null, null);
		}
		/**
	     * Creates a new request to create a new group
	     *
	     * @param const string& name The name of the new group
	     * @param const string& type The type of the new group
	     * @param ReqGroupDel del The informing callback
	     *
	     * @see Profile
	     * @see ReqGroupDel
	     */
		public static void CreateRequest<T>(string name, string type, ReqTypeDel<T> del) where T : class
		{
			CreateRequest<object, T>(name, type, null, del);
		}
		/**
	     * Creates a new request to create a new group
	     *
	     * @param const string& name The name of the new group
	     * @param const string& type The type of the new group
	     * @param void* args The arguments to pass along with the creation request
	     *
	     * @see Profile
	     * @see ReqGroupDel
	     */
		public static void CreateRequest<T>(string name, string type, T args) where T : class
		{
			CreateRequest<T, object>(name, type, args, null);
		}
		/**
	     * Creates a new request to create a new group
	     *
	     * @param const string& name The name of the new group
	     * @param const string& type The type of the new group
	     * @param void* args The arguments to pass along with the creation request
	     * @param ReqGroupDel del The informing callback
	     *
	     * @see Profile
	     * @see ReqGroupDel
	     */
		public static void CreateRequest<T1, T2>(string name, string type, T1 args, ReqTypeDel<T2> del)
			where T1 : class where T2 : class
		{
			// A null name reports NULL_DATA and being offline reports INVALID_STATE. Both go
			// through the callback and no request is sent.
			if(name != null)
			{
				if(Manager.IsOnline)
				{
					byte[] data = null;
					if(args != null)
						data = Manager.Driver.Serialize<T1>(args);
					Manager.Instance.ProtoGroup.RequestCreate(name, type, data, delegate(string n, PayloadPlayer player, byte[] data2, Error error)
							{
								if(error == Error.NONE)
								{
									T2 result = null;
									if(data2 != null)
										result = Manager.Driver.Deserialize<T2>(data2);
									
									// Adds the name only when absent, so a repeated create or join
									// success leaves a single entry in the local player's group
									// list.
									if(!Manager.LocalPlayer.Groups.Contains(name))
										Manager.LocalPlayer.Groups.Add(name);
										
									// Runs after the group list is updated, so player-update
									// handlers already see the new membership.
									Manager.LocalPlayer.OnPlayerUpdate(player);
									if(del != null)
										del(result, error);
								}
								else if(del != null)
									del(null, error);
							}
					);
				}
				else if(del != null)
					del(null, Error.INVALID_STATE);
			}
			else if(del != null)
				del(null, Error.NULL_DATA);			
		}
		
		
		/**
		 * Creates a new request to join a group
		 *
		 * @param const string& name The name of the group
		 * @param argData An optional argument to send with the request
		 * @param Group::ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
	     * @see Group::CreateRequest
	     */
		public static void JoinRequest<T1, T2>(string name, T1 args, ReqTypeDel<T2> del) where T1 : class where T2 : class
		{
			// Unlike CreateRequest, this method and LeaveRequest call del without a null check on
			// every path, so callers must pass a callback.
			if(name != null)
			{
				if(Manager.IsOnline)
				{
					byte[] data = null;
					if(args != null)
						data = Manager.Driver.Serialize<T1>(args);
					Manager.Instance.ProtoPlayer.RequestGroupJoin(name, data,
							delegate(string n, PayloadPlayer player, byte[] data2, Error error)
							{
								if(error == Error.NONE)
								{
									T2 result = null;
									if(data2 != null)
										result = Manager.Driver.Deserialize<T2>(data2);

									if(!Manager.LocalPlayer.Groups.Contains(name))
										Manager.LocalPlayer.Groups.Add(name);
										
										
									Manager.LocalPlayer.OnPlayerUpdate(player);
									del(result, error);
								}
								else
									del(null, error);
							}
					);
				}
				else
					del(null, Error.INVALID_STATE);
			}
			else
				del(null, Error.NULL_DATA);
		}
		/**
		 * Creates a new request to leave the group
		 *
		 * @param const string& name The name of the group
		 * @param argData An optional argument to send with the request
		 * @param Group::ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
	     * @see Group::CreateRequest
	     */
		public static void LeaveRequest<T1, T2>(string name, T1 args, ReqTypeDel<T2> del) where T1 : class where T2 : class
		{
			if(name != null)
			{
				if(Manager.IsOnline)
				{
					byte[] data = null;
					if(args != null)
						data = Manager.Driver.Serialize<T1>(args);
					Manager.Instance.ProtoPlayer.RequestGroupLeave(name, data,
							delegate(string n, PayloadPlayer player, byte[] data2, Error error)
							{
								if(error == Error.NONE)
								{
									T2 result = null;
									if(data2 != null)
										result = Manager.Driver.Deserialize<T2>(data2);
										
									// The name is dropped from the player's list and from the
									// registered-instance cache, so a later Register for this name
									// sends a fresh request.
									if(Manager.LocalPlayer.Groups.Contains(name))
										Manager.LocalPlayer.Groups.Remove(name);
									
								    if(mInstances.ContainsKey(name))
        							    mInstances.Remove(name);
									
									Manager.LocalPlayer.OnPlayerUpdate(player);
									del(result, error);
								}
								else
									del(null, error);
							}
					);
				}
				else
					del(null, Error.INVALID_STATE);
			}
			else
				del(null, Error.NULL_DATA);
		}
		/**
		 * Creates a new request to look up a group profile
		 *
		 * @param const string& name The name of the group to look up
		 * @param const string& type The type of the group
		 * @param ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
		 */
		public static void Lookup<T>(string name, string type, ReqTypeDel<T> del) where T : class
		{
			// The server callback skips del when it is null, but the offline and null-name paths
			// here call it unchecked.
			if(name != null)
			{
				if(Manager.IsOnline)
				{
					Manager.Instance.ProtoGroup.RequestProfile(name, type,
							delegate(byte[] profile, Error err)
							{
								if(del != null)
								{
									T result = null;
									if(err == Error.NONE)
										result = Manager.Driver.Deserialize(Category.GROUP, "profile", profile) as T;								
									del(result, err);
								}							
							}
					);
				}
				else
					del(null, Error.INVALID_STATE);					
			}
			else
				del(null, Error.NULL_DATA);				
		}
	
		/**
		 * Sends a script request to the named group
		 *
		 * @param const string& name The name of the group
		 * @param const string& type The type of the request
		 * @param ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
		 */
		public static void ScriptRequest<T>(string name, string type, ReqTypeDel<T> del) where T : class
		{
			ScriptRequest<object, T>(name, type, null, del);
		}
		/**
		 * Sends a script request to the named group
		 *
		 * @param const string& name The name of the group
		 * @param const string& type The type of the request
		 * @param void* args The arguments to pass along with the request
		 * @param ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
		 */
		public static void ScriptRequest<T1, T2>(string name, string type, T1 args, ReqTypeDel<T2> del) 
			where T1 : class where T2 : class
		{
			if(name != null)
			{
				if(Manager.IsOnline)
				{
					byte[] data = null;
					if(args != null)
						data = Manager.Driver.Serialize<T1>(args);
					Manager.Instance.ProtoGroup.RequestScriptRequest(name, type, data,
							delegate(string n, PayloadGroup group, string type2, byte[] data2, Error error)
							{
								// Only a group already registered in mInstances is refreshed from
								// the returned payload. Replies about unregistered groups update
								// nothing locally.
								if(error == Error.NONE)
								{
									if(group != null)
									{
										Group grp = null;
										if(mInstances.TryGetValue(name, out grp))
										    grp.Update(group);
									}
									T2 result = null;
									if(data2 != null)
										result = Manager.Driver.Deserialize<T2>(data2);
									del(result, error);
								}
								else
									del(null, error);
							}
					);
				}
				else
					del(null, Error.INVALID_STATE);
			}
			else
				del(null, Error.NULL_DATA);
		}
		/**
		 * Sends a script message to the named group
		 *
		 * @param const string& name The name of the group
		 * @param const string& type The type of the message
		 *
		 * @see Profile
		 */
		public static void ScriptMessage(string name, string type)
		{
			ScriptMessage<object>(name, type, null);
		}
		/**
		 * Sends a script message to the named group
		 *
		 * @param const string& name The name of the group
		 * @param const string& type The type of the message
		 * @param void* args The arguments to pass along with the message
		 *
		 * @see Profile
		 */
		public static void ScriptMessage<T1>(string name, string type, T1 args) 
			where T1 : class
		{
			// The message is fire-and-forget. A null name or being offline drops it silently, and
			// there is no callback to report that.
			if(name != null && Manager.IsOnline)
			{
				byte[] data = null;
				if(args != null)
					data = Manager.Driver.Serialize<T1>(args);
				Manager.Instance.ProtoGroup.RequestScriptMessage(name, type, data);
			}
		}
		/**
		 * Sends a script request to this group
		 *
		 * @param const string& type The type of the request
		 * @param void* args The arguments to pass along with the request
		 * @param ReqGroupDel del The informing callback
		 *
		 * @see Profile
		 * @see ReqGroupDel
		 */
		public void ScriptRequest<T1, T2>(string type, T1 args, ReqTypeDel<T2> del) 
			where T1 : class where T2 : class
		{
			ScriptRequest<T1, T2>(this.Name, type, args, del);
		}
		/**
		 * Sends a script message to this group
		 *
		 * @param const string& type The type of the message
		 */
		public void ScriptMessage<T1>(string type, T1 args) 
			where T1 : class
		{
			ScriptMessage<T1>(this.Name, type, args);
		}

		// SYNCHRONIZE
		/**
		 * The request to get a profile from the server
		 *
		 * @param name The name of the profile that needs to be synchronized
		 * @param del the request callback the resulting profile, 0 of 1
		 *
		 * @see Profile
		 * @see ReqGroupProfileDel
		 */
		public static void Register(string name, ReqDel del = null)
		{
			// A name that is already registered sends no request, and del is never called in that
			// case or when offline, so callers waiting on del get no answer.
			if(name != null && !mInstances.ContainsKey(name))
				if(Manager.IsOnline)
				{
					Manager.Instance.ProtoGroup.RequestRegister(name, delegate(string n, PayloadGroup group, Error error)
											{
												if(error == Error.NONE)
													mInstances[name] = new Group(group);
												if(del != null)
													del(error);
											}
						);					
				}
		}
		public static void Sync(string name, ReqDel del = null)
		{
			// A cached group is fetched again and replaced; an uncached one is fetched and cached.
			if(name != null)
				if(Manager.IsOnline)
				{
					Manager.Instance.ProtoGroup.RequestSync(name, delegate(string n, PayloadGroup group, Error error)
											{
												if(error == Error.NONE)
												{
													mInstances[name] = new Group(group);
													// Listeners are notified only after the new instance
													// is stored, so OnGroupUpdated handlers can look it
													// up with Instance(name).
													Manager.LocalPlayer.Notify(d => d.OnGroupUpdated(name));
												}
												if(del != null)
													del(error);
											}
						);					
				}
		}
		/**
		 * The request to remove a profile off the server
		 *
		 * @param name The name of the profile that needs to be removed
		 * @param del the request callback to notify the removal
		 *
		 * @see Profile
		 * @see ReqProfileDel
		 */
		public static void Unregister(string name, ReqDel del = null)
		{			
			// A cached name needs a server round trip. An uncached non-null name reports NONE
			// immediately, and a null name reports GROUP_DOES_NOT_EXISTS.
			if(name != null && mInstances.ContainsKey(name))
			{
				if(Manager.IsOnline)
				{
					UnityEngine.Debug.Log ("Unregister");
					Manager.Instance.ProtoGroup.RequestUnregister(name, delegate(string n, PayloadGroup group, Error error) 
												 { 
										        	UnityEngine.Debug.Log ("Unregister callback: " + error);
													if(error == Error.NONE) 
														mInstances.Remove(name);
													if(del != null) 
														del(error);
												 }
					);
				}
			}
			else if(name != null)
			{
				if(del != null)
					del(Error.NONE);
			}
			else if(del != null)
				del(Error.GROUP_DOES_NOT_EXISTS);
		}
		
		public void Update(InfoGroup group, byte[] props, byte[] profile)
		{
			// Each part is replaced only when present, so a partial update keeps earlier info and
			// profile. SetProps itself ignores null props.
			if(group != null)
				pInfo = group;
			if(profile != null)
				Profile = Manager.Driver.Deserialize(Category.GROUP, "profile", profile);
			SetProps(props);
		}
		public void Update(PayloadGroup group)
		{
			if(group.Base != null)
				pInfo = group.Base;
			if(group.Profile != null)
				Profile = Manager.Driver.Deserialize(Category.GROUP, "profile", group.Profile);
			if(group.Props != null)
				SetProps(group.Props);
		}

		/**
		 * Retrieves the named property
		 * @param key The property
		 * @return The value of the property or null
		 */
		public object Property(string key)
		{			
			object obj = null;
			if(pGroupProps != null)
				obj = pGroupProps[key];
			return obj;				
		}
		public object Property(string key, string[] idxs)
		{
			object obj = null;
			if(pGroupProps != null)
			{
				obj = pGroupProps[key] as HybridDictionary;
				// Walks nested HybridDictionary levels, for example key "a" with idxs ["b","c"]
				// reads props["a"]["b"]["c"]. It stops with null as soon as a level is missing or
				// is not a dictionary.
				for(int i = 0, iEnd = idxs.Length; i < iEnd && obj != null; i++)
				{
					string idx = idxs[i];
					obj = (obj is HybridDictionary) ? (obj as HybridDictionary)[idx] : null;
				}
			}
			return obj;
		}
		public object Property(string key, List<string> idxs)
		{
			object obj = null;
			if(pGroupProps != null)
			{
				obj = pGroupProps[key] as HybridDictionary;
				for(int i = 0, iEnd = idxs.Count; i < iEnd && obj != null; i++)
				{
					string idx = idxs[i];
					obj = (obj is HybridDictionary) ? (obj as HybridDictionary)[idx] : null;
				}
			}
			return obj;	
		}
		/**
		 * Retrieves the named property
		 * @param key The property
		 * @param defaultValue The value to return if the property does not exist
		 * @return The value of the property
		 */
		public T Property<T>(string key, T defaultValue)
		{
			if(pGroupProps != null && pGroupProps.Contains(key))
				return (T)pGroupProps[key];
			return defaultValue;
		}

		// Properties
		/**
		 * The name of the group
		 */
		public string Name
		{ 
			// pInfo is set only through Update, so these getters throw when the payload used to
			// construct the group had no Base.
			get { return pInfo.Name; }
		}
		/**
		 * The members of the group
		 */
		public List<long> Members
		{ 
			get { return pInfo.Members; }
		}
		/**
		 * The rank of the group
		 */
		public int Rank
		{ 
			get { return pInfo.Rank; }
		}
		/**
		 * The status of the group
		 */
		public string Status
		{ 
			get { return pInfo.Status; }
		}
		/**
		 * The type of the group
		 */
		public string Type
		{ 
			get { return pInfo.Type; }
		}
		/**
		 * The access mode of the group
		 */
		public GroupMode Mode
		{ 
			get { return pInfo.Mode; }
		}
		
		// HELPERS
		/// Sets the properties of this object
		private void SetProps(byte[] data)
		{
			if(data != null)
			{
				if(pGroupProps == null)
					pGroupProps = new HybridDictionary();	
				// Incoming props are merged into the existing map by ProcessPropsMap, and its
				// return value replaces the field.
				pGroupProps = Playground.Utils.Convert.ProcessPropsMap(pGroupProps, Playground.Utils.Convert.ToProps(data));
			}
		}
		
		// DLL_INTF_STATIC_IMP
        /** Releases the current object */
        public static void Release()
        {
            mInstances = new Dictionary<string, Group>();
        } 
	}
}
