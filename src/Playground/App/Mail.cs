using Playground.Protocol;

namespace Playground.App
{
	/**
	 * This class is the container for a complete mail. Typically, mail is sent
	 * by the online service, or by server side scripts, and delivered to certain players'
	 * mailboxes. (@see Mailbox). These mails may contain any types of messages, and
	 * are only viewable by the named player (in the 'to' field).
	 */
	public class Mail
	{
		/** The information about the mail */
		public InfoMailHead Header {get; set;}
		/** The subject of the mail */
		public string Subject {get; set;}
		/** The message body of the mail */
		public string Message {get; set;}
		/** The data contained in the mail */
		public object Data {get; set;}
	}
}
