using System.Collections.Generic;

using Playground.Protocol;

namespace Playground.App
{
	public class Leaderboard
	{
		// DELEGATES
		/**
		 * @param InfoLeaderboard The leaderboard structure
		 * @param Error The error or none code
		 */
		public delegate void LeaderboardInfo(InfoLeaderboard leaderboard, Error err);
		/**
		 * @param List<InfoLeaderboard> The list of leaderboards
		 * @param Error The error or none code
		 */
		public delegate void LeaderboardsInfo(List<InfoLeaderboard> leaderboards, Error err);
		/** 
		 * A delegate used for getting a list of entries 
		 * @param vector<LeaderboardEntity> the entities returned
		 * @param Error error code
		 */
		public delegate void LeaderboardEntries(List<LeaderboardEntity> entities, Error err);
		/** 
		 * A delegate used for getting a single entry 
		 * @param LeaderboardEntity the entity returned
		 * @param Error error code
		 */
		public delegate void LeaderboardMemberInfo(LeaderboardEntity entity, Error err);
		
		public Leaderboard()
		{
		}
		
		// DLL_INTF_STATIC_GET
		/**
		 * This function gets the list of available leaderboards
		 *
		 * @param LeaderboardsInfoDel The completion delegate
		 */
		public static void GetList(LeaderboardsInfo del)
		{
			// No null or online checks here. The completion delegate is called unconditionally, so
			// it must not be null.
			Manager.Instance.ProtoLeaderboard.RequestLeaderboardsInfo(delegate(List<InfoLeaderboard> boards, Error err) 
																	{ 
																		del(boards, err); 
																	}
				);
		}
		/**
		 * This function returns the named leaderboard
		 *
		 * @param const std::string& the name of the leaderboard
		 * @param LeaderboardInfoDel The completion delegate
		 */
		public static void GetInfo(string name, LeaderboardInfo del)
		{	
			Manager.Instance.ProtoLeaderboard.RequestLeaderboardInfo(name, delegate(InfoLeaderboard board, Error err) 
																	{ 
																		del(board, err); 
																	}
				);
		}

		/**
		 * This request gets entities from a certain rank to certain rank (if range is too big it will be limited by server)
		 *
		 * @param const std::string& leaderboard Specifies the leaderboard
		 * @param uint32_t startRank Specifies the start of the range (last place has rank '0')
		 * @param uint32_t endRank Specifies the upper bound of the range
		 * @param bool ascOrder Specifies the order of the ranks (true for asc order)
		 * @param bool includeProfile Specifies whether to include the profiles of the results
		 * @param LeaderboardEntriesDel The completion delegate
		 */
		public static void GetEntitiesBetweenRanks(string leaderboard, int startRank, int endRank, bool ascOrder, bool includeProfile, LeaderboardEntries del)
		{
			// Arguments are forwarded in the protocol's order (includeProfile, ascOrder, start,
			// end), which differs from this method's parameter order.
			Manager.Instance.ProtoLeaderboard.RequestLeaderboardQueryRank(leaderboard, includeProfile, ascOrder, startRank, endRank,  
																		delegate(List<LeaderboardEntity> entities, Error err) 
																		{ 	
																			del(entities, err);
																		}
				);
		}
		/**
		 * This request gets entities from a certain score to certain score (if range is too big it will be limited by server)
		 *
		 * @param const std::string& leaderboard Specifies the leaderboard
		 * @param uint32_t startScore Specifies the start of the range
		 * @param uint32_t endScore Specifies the upper bound of the range
		 * @param bool ascOrder Specifies the order of the ranks (true for asc order)
		 * @param bool includeProfile Specifies whether to include the profiles of the results
		 * @param LeaderboardEntriesDel The completion delegate
		 */
		public static void GetEntitiesBetweenScores(string leaderboard, int startScore, int endScore, bool ascOrder, bool includeProfile, LeaderboardEntries del)
		{
			Manager.Instance.ProtoLeaderboard.RequestLeaderboardQueryScore(leaderboard, includeProfile, ascOrder, startScore, endScore,  
																		delegate(List<LeaderboardEntity> entities, Error err) 
																		{ 	
																			del(entities, err);
																		}
				);
		}
		/**
		 * Gets detailed information about an entity within a leaderboard
		 *
		 * @param const std::string& leaderboard The name of the leaderboard
		 * @param const long key The key of the entry within the leaderboard (typically a player id)
		 * @param bool ascOrder Specifies the order of the ranks (true for asc order)
		 * @param bool includeProfile Specifies whether to include the profiles of the results
		 * @param LeaderboardMemberInfoDel The completion delegate
		 */
		public static void GetEntityInfo(string leaderboard, long key, bool ascOrder, bool includeProfile, LeaderboardMemberInfo del)
		{
			// Numeric keys are sent as their decimal string, so for example key 42 queries entry
			// "42".
			GetEntityInfo(leaderboard, key.ToString(), ascOrder, includeProfile, del);
		}
		/**
		 * Gets detailed information about an entity within a leaderboard
		 *
		 * @param const std::string& leaderboard The name of the leaderboard
		 * @param const string key The key of the entry within the leaderboard (typically a player id)
		 * @param bool ascOrder Specifies the order of the ranks (true for asc order)
		 * @param bool includeProfile Specifies whether to include the profiles of the results
		 * @param LeaderboardMemberInfoDel The completion delegate
		 */
		public static void GetEntityInfo(string leaderboard, string key, bool ascOrder, bool includeProfile, LeaderboardMemberInfo del)
		{
			Manager.Instance.ProtoLeaderboard.RequestLeaderboardEntityInfo(leaderboard, key, ascOrder, includeProfile,
																			delegate(LeaderboardEntity entity, Error err) 
																			{
																				del(entity, err);
																			}
				);
		}
	}
}
