/*
 * Wraps a Group as a guild. Guild data is read from the group's properties, and guild actions go
 * out as a "guild" script request on the group's name, carrying a "cmd" and a "tar" player key.
 * Role tuning and the size limit are static, so one UpdateTuning call sets them for every Guild.
 * GuildMember is a view built fresh on each lookup. It reads a player's cached name and role from
 * the group and checks permissions by rank: 0 is the owner, tuned roles take 1 upward, and a lower
 * number outranks a higher one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using MsgPack;

using Playground.App;
using MM = Playground.App.Manager;
using Playground.Extension;

namespace Playground.Extension
{
    /// <summary>
    /// Holds no state besides the group, so two Guilds over the same group read the same data.
    /// </summary>
    public class Guild
    {		
        public Group       group      { get; private set; }

        public Guild(Group group)
        {
            this.group = group;
        }
		
		#region Property
		public T Property<T>(string propertyKey, T defaultValue)
		{
			return group.Property<T>(propertyKey, defaultValue);
		}
		#endregion
		
        #region Guild Command & Functions
        /// <summary>
        /// All four command helpers funnel here. The group name picks the target, and the helpers
        /// pass del on unchanged, including their null default.
        /// </summary>
        public void GuildCommand(MessagePackObjectDictionary args, ReqTypeDel<MessagePackObjectDictionary> del)
        {
            Group.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>(name, "guild", args, del);
        }

        public void KickPlayer(long target, ReqTypeDel<MessagePackObjectDictionary> del = null)
        {
            // Kick, promote, demote and transfer build the same two-entry payload and differ only
            // in the cmd string.
            MessagePackObjectDictionary args = new MessagePackObjectDictionary();
            args.Add("cmd", "kick");
            args.Add("tar", target);
            GuildCommand(args, del);
        }

        public void PromotePlayer(long target, ReqTypeDel<MessagePackObjectDictionary> del = null)
        {
            Debug.Log("Promote");

            MessagePackObjectDictionary args = new MessagePackObjectDictionary();
            args.Add("cmd", "promote");
            args.Add("tar", target);
            GuildCommand(args, del);
        }

        public void DemotePlayer(long target, ReqTypeDel<MessagePackObjectDictionary> del = null)
        {
            Debug.Log("Demote");
            MessagePackObjectDictionary args = new MessagePackObjectDictionary();
            args.Add("cmd", "demote");
            args.Add("tar", target);
            GuildCommand(args, del);
        }

        public void TransferOwnership(long target, ReqTypeDel<MessagePackObjectDictionary> del = null)
        {
            Debug.Log("Transfer");
            MessagePackObjectDictionary args = new MessagePackObjectDictionary();
            args.Add("cmd", "transfer");
            args.Add("tar", target);
            GuildCommand(args, del);
        }

        /// <summary>
        /// Builds a new view on each call. It keeps only the key and this guild, so its properties
        /// read the group's current data.
        /// </summary>
        public GuildMember GetGuildMember(long pKey)
        {
            return new GuildMember(pKey, this);
        }

        public GuildMember GetLocalMember()
        {
            return GetGuildMember(Manager.LocalPlayer.Key);
        }

        /// <summary>
        /// Member details live in a group property keyed by the player key as text, so player 42 is
        /// read from "42". GuildMember reads "n" for the name and "r" for the role; the result is
        /// null when the property is absent.
        /// </summary>
        public HybridDictionary GetGuildMemberCache(long pKey)
        {
            return group.Property<HybridDictionary>(pKey.ToString(), null);
        }
        #endregion

        #region Data Propertys

        /// <summary>
        /// Returns -1 when the group has no owner property.
        /// </summary>
        public long GetOwner()
        {
            return group.Property<long>("own", -1);
        }

        public string roleOwner { get { return group.Property<string>("r_own", "Owner"); } }

        public bool IsMember(long pKey)
        {
            return group.Members.Count > 0 && group.Members.Contains(pKey);
        }

        /// <summary>
        /// Is false when there is no local player, so callers need no separate null check.
        /// </summary>
        public bool isLocalPlayerMember { get { return MM.LocalPlayer != null && IsMember(MM.LocalPlayer.Key); } }

        public string displayName { get { return group.Property<string>("disp", "Default"); } }

        public int memberCount { get { return group.Members.Count; } }

        /// <summary>
        /// Is the same for every guild, because it returns the static value set by UpdateTuning,
        /// which is 0 until that runs.
        /// </summary>
        public int maxSize { get { return sharedMaxSize; } }
        
        public static int sharedMaxSize { get; private set; }

        public List<Int64> members { get { return group.Members; } }

        public string name { get { return group.Name; } }

        /// <summary>
        /// Maps role id to Role and is filled by UpdateTuning. GuildMember looks up permissions
        /// here by its role string, which must be a key, or the indexer throws.
        /// </summary>
        public static Dictionary<string, Role> roles = new Dictionary<string, Role>();

        /// <summary>
        /// Roles are numbered 1 to Count, so the count is also the least senior rank; three roles
        /// give 3.
        /// </summary>
        public static int rankWorst { get { return roles.Count; } }

        #endregion

        public void Update()
        {
        }

        #region Internal

        /// <summary>
        /// Expects "maxSize" and a "roles" list ordered from most to least senior. Clearing first
        /// makes a repeat call replace the roles rather than add to them, and a duplicate id within
        /// one list makes Add throw.
        /// </summary>
        public void UpdateTuning(MessagePackObjectDictionary tuning)
        {
            sharedMaxSize = tuning["maxSize"].AsInt32();

            IList<MessagePackObject> roleList = tuning["roles"].AsList();
            int rank = 0;

            roles.Clear();

            foreach (MessagePackObject roleData in roleList)
            {
                // Incrementing before use starts ranks at 1 and leaves 0 for the owner, so roles
                // [A, B, C] get 1, 2, 3.
                rank++;
                Role role = new Role(roleData.AsDictionary(), rank);
                roles.Add(role.id, role);
            }
        }

        #endregion
    }

    public class GuildMember
    {
        public long pKey { get; private set; }
        private Guild guild = null;

        public GuildMember(long pKey, Guild guild) {
            this.pKey = pKey;
            this.guild = guild;
        }

        public string name
        {
            get
            {
                HybridDictionary cache = guild.GetGuildMemberCache(pKey);
                // Falls back to "Unknown" when the player has no cache or no "n" entry.
                return cache == null || !cache.Contains("n") ? "Unknown" : cache["n"].ToString();
            }
        }

        public string role
        {
            get
            {
                // The owner is checked first because the owner's label comes from the group, not
                // from a cached role.
                if (isOwner)
                {
                    return guild.roleOwner;
                }

                HybridDictionary cache = guild.GetGuildMemberCache(pKey);
                return cache == null || !cache.Contains("r") ? "Unknown" : cache["r"].ToString();
            }
        }

        public bool isLocalPlayer { get { return MM.LocalPlayer != null ? MM.LocalPlayer.Key == pKey : false; } }

        public bool isOwner { get { return guild.GetOwner() == pKey; } }

        public bool isLocalOwner { get { return isLocalPlayer && isOwner; } }

        /// <summary>
        /// The owner is 0; anyone else takes their role's rank, so their role must exist in roles.
        /// </summary>
        public int rank { get { return isOwner ? 0 : Guild.roles[role].rank; } }

        /// <summary>
        /// The actor needs ownership or kick permission and must strictly outrank the target. The
        /// target is resolved through GuildManager's current guild.
        /// </summary>
        public bool CanKick(long pKey) { return (isOwner || Guild.roles[role].canKick) && rank < GuildManager.Instance.guild.GetGuildMember(pKey).rank; }

        public bool CanEdit() { return isOwner || Guild.roles[role].canEdit; }

        /// <summary>
        /// Rank 1 is the top role, so a target must be below it, and the actor must outrank the
        /// target. With roles ranked 1 to 3, a rank 1 promoter may promote ranks 2 and 3.
        /// </summary>
        public bool CanPromote(long pKey)
        {
            int targetRank = GuildManager.Instance.guild.GetGuildMember(pKey).rank;
            return (isOwner || Guild.roles[role].canPromote) && targetRank > 1 && rank < targetRank;
        }

        /// <summary>
        /// Only the owner may transfer, and only to a holder of the top role, rank 1.
        /// </summary>
        public bool CanTransferOwnership(long pKey)
        {
            int targetRank = GuildManager.Instance.guild.GetGuildMember(pKey).rank;
            return isOwner && targetRank == 1;
        }

        /// <summary>
        /// Demotion stops at the worst rank: with three roles, a rank 3 target can't be demoted.
        /// The actor must still outrank the target.
        /// </summary>
        public bool CanDemote(long pKey)
        {
            int targetRank = GuildManager.Instance.guild.GetGuildMember(pKey).rank;
            return (isOwner || Guild.roles[role].canDemote) && targetRank < Guild.rankWorst && rank < targetRank;
        }

    }

    /// <summary>
    /// Parsed from one tuning entry. "id" is required, and each permission flag is optional and
    /// false when missing.
    /// </summary>
    public class Role
    {
        public string id { get; private set; }

        public int rank { get; private set; }

        public bool canInvite { get; private set; }

        public bool canKick { get; private set; }

        public bool canPromote { get; private set; }

        public bool canDemote { get; private set; }

        public bool canEdit { get; private set; }

        public Role(MessagePackObjectDictionary data, int rank)
        {
            id = data["id"].AsString();
            this.rank = rank;
            canInvite = data.ContainsKey("invite") ? data["invite"].AsBoolean() : false;
            canKick = data.ContainsKey("kick") ? data["kick"].AsBoolean() : false;
            canPromote = data.ContainsKey("promote") ? data["promote"].AsBoolean() : false;
            canDemote = data.ContainsKey("demote") ? data["demote"].AsBoolean() : false;
            canEdit = data.ContainsKey("edit") ? data["edit"].AsBoolean() : false;
        }
    }
}
