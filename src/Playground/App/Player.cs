using System.Collections.Generic;
using System.Collections.Specialized;

using Convert = Playground.Utils.Convert;
using NotifyDel = Playground.Utils.Notifier<Playground.App.IPlayerDelegate>.NotifyDel;

namespace Playground.App {
	public class Player : Utils.Notifier<IPlayerDelegate>, Protocol.IPlayerDelegate {
		public Player (InfoPlayer player, byte[]props, byte[] profile)
		{
			Info = player;
			SetProps (props);
			Profile = Manager.Driver.Deserialize (Category.PLAYER, "profile", profile);
			// Registering here routes server pushes for players to this instance's IPlayerDelegate
			// methods.
			Manager.Instance.ProtoPlayer.Register (this);
		}

		public InfoPlayer Info						{ get; set; }
		public object Profile						{ get; set; }
		public string Name							{ get { return Info.Name; } }									//> NOT SET
		/// <summary>
		/// The sentinel "NOT SET" is the name the server uses for a player that has not chosen a
		/// name.
		/// </summary>
		public bool IsNameSet						{ get { return Name != "NOT SET"; } }							//> NOT SET
		public long Key								{ get { return Info.PKey; } }
		public int Rank                             { get { return Info.Rank; } }
		public int Meta								{ get { return Info.Meta; } }

		public List<string> Groups					{ get; set; }
		public List<string> Areas					{ get; set; }

		protected HybridDictionary playerProps;																	// props

		// returns the player common profile
		public T GetProfile<T>()
		{
			// This is a direct cast and throws if Profile is of another type. If Profile is null,
			// it returns null for reference types.
			return (T)Profile;
		}

		// returns a single player uniform property - this is something that is set by the channel for all clients to know....
		// index-less option
		public object Property (string key)
		{
			object obj = null;
			if (playerProps != null)
				obj = playerProps [key];
			return obj;
		}

		// returns a single player uniform property - this is something that is set by the channel for all clients to know....
		// array index option
		public object Property (string key, string [] idxs)
		{
			object obj = null;

			if (playerProps != null) {
				// The top-level value must itself be a HybridDictionary. A scalar under this key
				// yields null even when idxs is empty.
				obj = playerProps [key] as HybridDictionary;

				// Each index steps one level deeper into nested HybridDictionary values. If a
				// level is missing or is not a dictionary, obj becomes null and the loop stops, so
				// the result is null rather than an exception.
				for (int idx = 0, cnt = idxs.Length; idx < cnt && obj != null; idx += 1) {
					string k = idxs [idx];

					obj = (obj is HybridDictionary) ? (obj as HybridDictionary) [k] : null;
				}
			}

			return obj;
		}

		public object Property (string key, List<string> idxs)
		{
			object obj = null;

			if (playerProps != null) {
				obj = playerProps [key] as HybridDictionary;

				for (int idx = 0, cnt = idxs.Count; idx < cnt && obj != null; idx += 1) {
					string k = idxs [idx];

					obj = (obj is HybridDictionary) ? (obj as HybridDictionary)[k] : null;
				}
			}

			return obj;
		}

		// retrieves the value of a property if set - if T is an unbox/changeable type then the value will be as per default type of property
		// where properties are of type int64 and int64 data is accessed by int32 type for example.
		public T Property<T>(string key, T defaultValue)
		{
			if (playerProps != null && playerProps.Contains (key)) {
				object obj = playerProps [key];
				// ChangeType converts from the stored type, for example an int64 property read as
				// int. It throws if the value cannot be converted. A key that is present with a
				// null value does not fall back to defaultValue.
				return (T)System.Convert.ChangeType(obj, typeof (T));
			}

			return defaultValue;
		}

		public static void Login (long gKey, long pKey, string token, string account, Protocol.Player.ReqPlayerLoginDel del = null)
		{
			Manager.Instance.ProtoPlayer.RequestLogin (gKey, pKey, token, account, del);
		}

		public static void Lookup<T> (long pKey, ReqTypeDel<T> del = null) where T : class
		{
			Lookup<T> (pKey, "public", del);
		}

		public static void Lookup<T> (long pKey, string type, ReqTypeDel<T> del = null) where T : class
		{
			Manager.Instance.ProtoPlayer.RequestProfile (pKey, type, (byte[] profile, Error err) =>
			{
				if (del != null) {
					T data = null;
					if (err == Error.OK)
						data = Manager.Driver.Deserialize (Category.PLAYER, "profile", profile) as T;

					del (data, err);
				}
			});
		}

		public void Sync(ReqDel del = null)
		{
			Player self = this;
			Manager.Instance.ProtoPlayer.RequestProfile (Info.PKey, (InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas, Error err) =>
			{
				bool updated = false;

				if (err == Error.OK)
					updated = self.Update (info, props, profile, groups, areas);

				// The callback runs before listeners are notified, and it runs even when the
				// request failed.
				if (del != null)
					del (err);

				if (updated)
					self.Notify (delegate (IPlayerDelegate d)
					{
						d.OnPlayerUpdated ();
					});
			});

		}

		public void OnNotifyUpdate ()
		{
			Notify (delegate (IPlayerDelegate d) {
				d.OnPlayerUpdated ();
			});
		}

		// returns true if anything happened
		public bool Update (InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas)
		{
			bool changed = false;

			if (info != null) {
				Info = info;
				changed = true;
			}

			// A null argument leaves that piece unchanged. Data counts as changed whenever
			// anything was supplied, even when it equals the current value.
			if (profile != null) {
				Profile = Manager.Driver.Deserialize (Category.PLAYER, "profile", profile);
				changed = true;
			}

			// this is only used for uniform common properties - NOT for player personal properties
			if (props != null) {
				SetProps(props);
				changed = true;
			}

			// update group set
			if (groups != null) {
				// determine which groups have been left
				List<string> gone = new List<string>();
				// Names in the old Groups list that are missing from the new list are removed from
				// the group instances before the list is replaced. A null old list removes
				// nothing.
				for (int idx = 0; Groups != null && idx < Groups.Count; ++idx) {
					string name = Groups [idx];
					if (!groups.Contains (name)) {
						gone.Add (name);
					}
				}

				for (int idx = 0; idx < gone.Count; ++idx) {
					App.Group.Instances().Remove(gone[ idx ]);
				}

				// The caller's list is stored, not copied. An empty list still counts as a change
				// and clears every group.
				Groups = groups;
				changed = true;
			}

			// update areas set
			if (areas != null) {
				// determine which areas have been left
				List<string> gone = new List<string>();
				// Areas are handled the same way as groups. Areas that were left are dropped
				// through Area.RemoveInstance before the list is swapped.
				for (int idx = 0; Areas != null && idx < Areas.Count; ++idx) {
					string name = Areas [idx];
					if (!areas.Contains (name)) {
						gone.Add (name);
					}
				}

				for (int idx = 0; idx < gone.Count; ++idx) {
					App.Area.RemoveInstance(gone[ idx ]);
				}
                
				Areas = areas;
				changed = true;
			}

			return changed;
		}

		public void Set (InfoPlayer info, byte[] props, byte[] profile)
		{
			Info	= info;
			Profile = Manager.Driver.Deserialize(Category.PLAYER, "profile", profile);

			// Clearing the dictionary first makes the new props replace the old ones instead of
			// merging into them. If props is null, the player is left with no properties.
			playerProps = null;
			SetProps (props);
		}

		public override string ToString ()
		{
			string str = "Info = " + Info;
			str += "\nProfile = " + Profile;
			return str;
		}

		#region IPlayerDelegate

		public void OnPlayerUpdate (PayloadPlayer player)
		{
			// A null payload still notifies listeners, but no data is changed.
			if (player != null)
				OnPlayerUpdate (player.Base, player.Props, player.Profile, player.Groups, player.Areas);
			else
				Notify (delegate (IPlayerDelegate d) {
					d.OnPlayerUpdated ();
				});
		}

        public void OnPlayerUpdate (InfoPlayer player, byte[] props, byte[] profile, List<string> groups, List<string> areas)
		{
			// A null InfoPlayer is accepted, so props, profile, groups and areas can still be
			// applied without checking the key. An update for a different player's key is ignored.
			if (player == null || Info.PKey == player.PKey) {
                bool hasDataChanged = Update(player, props, profile, groups, areas);

                if (hasDataChanged)
					Notify(delegate(IPlayerDelegate d)
					{
						d.OnPlayerUpdated();
					});
			}
		}

		public virtual void OnPlayerDispatch(string type, byte[] data)
		{
		}

		public virtual void OnPlayerTerminate(string reason)
		{
		}

		public virtual void OnPlayerReset (InfoPlayer player, byte[] props, byte[] profile, List<string> group, List<string> areas)
		{	
		}

		public virtual void OnPlayerGroupJoined (string name, long pKey, string playerName)
		{	
		}

		public virtual void OnPlayerGroupLeft (string name, long pKey, string playerName)
		{	
		}
		#endregion

		// common setting of props
		private void SetProps (byte [] data)
		{
			if (data != null) {
				if (playerProps == null)
					playerProps = new HybridDictionary ();
				// ProcessPropsMap receives the existing map, so repeated calls from Update merge
				// on top of the current props.
				playerProps = Convert.ProcessPropsMap (playerProps, Convert.ToProps (data));
			}
		}
	}
}
