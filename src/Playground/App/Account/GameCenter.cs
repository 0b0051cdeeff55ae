/*
 * Represents a Game Center account whose link info is a JSON object built from the player ID,
 * bundle ID, salt, timestamp, signature and public key URL fields, tagged with the GAME_CENTER
 * type number. Start and the callback form of GetLinkInfo both report ACCOUNT_EMPTY. The account
 * key is the player ID.
 */
using Playground.Protocol;
using Playground.Transport;
using UnityEngine;

namespace Playground.App.Account
{
	public class GameCenter : Account
	{
		public GameCenter()
		{

		}

		public global::Playground.Protocol.Player Proto
		{
			get; set;
		}

		public string Name
		{
			get; set;
		}

		public string Pass
		{
			get; set;
		}

		public override void Start(ReqDel del = null)
		{
			//make sure its valid
			if (del != null)
			{
				del(Error.ACCOUNT_EMPTY);
			}
		}

		public override AccountType GetAccountType()
		{
			return AccountType.GAME_CENTER;
		}

		override public string GetAccountKey()
		{
			return playerID;
		}

		override public string GetLinkInfo()
		{
			// Doubled braces produce literal braces in string.Format. The type and timestamp are
			// written as bare numbers and the rest as quoted strings, and "pword" carries the
			// signature.
			string wrap = "{{" +
				"\"type\":{0}," +
				"\"id\":\"{1}\"," +
				"\"bundleID\":\"{2}\"," +
				"\"salt\":\"{3}\"," +
				"\"time\":{4}," +
				"\"pword\":\"{5}\"," +
				"\"publicKeyUrl\":\"{6}\"" +
				"}}";
			return string.Format(wrap, (int)GetAccountType(), playerID, bundleID, salt, timestamp, signature, publicKeyURL);
		}

		override public void GetLinkInfo(ReqLinkInfo infoDel)
		{
			base.GetLinkInfo(infoDel);
		}

		bool initted;
		bool isAuthenticating;
		bool skipPlaygroundAuth;
		long timestamp;
		string bundleID;
		string playerID;
		string publicKeyURL;
		string salt;
		string signature;
		bool processed;
		bool signedHandled;
		ReqDel del;
		ReqLinkInfo infoDel;
	}
}
