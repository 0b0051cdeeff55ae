using System.Collections.Generic;
using Playground.Protocol;

namespace Playground.App
{
	/**
	 * This class creates a container for the player mail box. This class allows
	 * reading of mail, and player to player network messages. To send messages,
	 * please refer to Group and Lobby, and Network respectively.
	 *
	 * Note: This class is automatically instantiated and maintained by the library
	 * with your player. You do not have to create this class in order to use it.
	 * You should be able to get it from Player::GetMailbox
	 *
	 * @see Player
	 * @see Network
	 * @see Lobby
	 * @see Group
	 */
	public class Mailbox : Utils.Notifier<IMailboxDelegate>, Playground.Protocol.IMailboxDelegate
	{
		/** A delegate associated with reading a mail */
		public delegate void MailReadDel(Mail mail, Error err);
		
		/** Creates a mailbox with the information */
		public Mailbox(InfoMailbox info)
		{
			this.Info = info;
			// Register for mail notifications
			Manager.Instance.ProtoMailbox.Register(this);
		}
		
		/** The manager information */
		public InfoMailbox Info {get; set;}

		/** 
		 * Synchronizes this mailbox with the latest server mail box contents 
		 *
		 * @param ReqDel del The request callback
		 * @see Mailbox::ReqMailboxDel
		 */
		public void Sync(ReqDel del = null)
		{
			Mailbox self = this;
			// self is captured so the callback assigns to this mailbox. Info is replaced only on
			// success, and a failed sync keeps the old contents.
			Manager.Instance.ProtoMailbox.RequestLoad(delegate(InfoMailbox box, Error err) 
					{
						if(err == Error.NONE)
							self.Info = box;
							
						if(del != null)
							del(err);
					}
				);
		}
		
		/**
		 * Reads a mail item from the mailbox. This causes a type request, which the server
		 * looks up to find the actual stored mail. Once delivered, the mail is never resent.
		 * Please make sure you read and save this mail. Otherwise, it is lost forever.
		 *
		 * @param long mailKey The key of the previously set mail
		 * @param MailReadDel del the request callback containing the mail or 0
		 */
		public void Read(long mailKey, MailReadDel del)
		{
			Manager.Instance.ProtoMailbox.RequestMailBody(mailKey,
					delegate(string message, byte[] data, Error err)
					{
						Mail mail = null;
						if(err == Error.NONE)
						{
							// The header comes from the locally cached list. If the key is not
							// cached, header is null and the subject is left null.
							InfoMailHead header = GetMail(mailKey);
							mail = new Mail();
							if(data != null)
								mail.Data = Manager.Driver.Deserialize(Category.MAILBOX, "body_data", data);
							else
								mail.Data = null;
							mail.Subject = header != null ? header.Title : null;
							mail.Message = message;
							mail.Header = header;
						}
						if(del != null)
							del(mail, err);
					}
			);
		}
		/**
		 * Sends a mail across the system. Server typically or other players use this command
		 * This function is useful for game administration functions, and wide spread notifications,
		 * and interesting 'behaviors'.
		 *
		 * @param long to The user key to receive the mail
		 * @param const string& title The title of the mail
		 * @param const string& message The message body of the mail
		 * @param const byte& data The additional data to be delivered with the mail
		 * @param uint32 expires The number of hours the mail is valid for
		 * @param const List<string>& tags Searchable tags set with the mail
		 * @param ReqDel del The notification callback
		 *
		 * @see Mail.ReqMailSendDel
		 */
		public void Send(long to, string title, string message, byte[] data, int expires, List<string> tags, ReqDel del = null)
		{
			Manager.Instance.ProtoMailbox.RequestSend(to, title, message, data, expires, tags, del);
		}
		/**
		 * Deletes a mail item from the mailbox. This causes a type request, which the server
		 * looks up to delete the actual stored mail, and notifies the user.
		 *
		 * @param long mailKey The key of the previously set mail
		 * @param ReqDel del the request callback containing the mail or 0
		 */
		public void Delete(long mailKey, ReqDel del = null)
		{
			Manager.Instance.ProtoMailbox.RequestDelete(mailKey, del);
		}
		/**
		 * Executes a mail item from the mailbox. This causes a type request, which the server
		 * looks up to execute the actual stored mail, and notifies the user.
		 *
		 * @param long mailKey The key of the previously set mail
		 */
		public void Execute(long mailKey)
		{
			Manager.Instance.ProtoMailbox.RequestExecute(mailKey, null,
					delegate(InfoPlayer infoP, byte[] propsP, byte[] profP, List<string> groups, List<string> areas, byte[] results, Error err)
					{
						if(err == Error.NONE) 
							if(Manager.LocalPlayer.Update(infoP, propsP, profP, groups, areas))
								Manager.LocalPlayer.OnNotifyUpdate();
					}
				);
			// The local entry is removed right away, before the server replies, so it disappears
			// even if execution later fails.
			RemoveMail(mailKey);
		}
		/**
		 * Executes a mail item from the mailbox. This causes a type request, which the server
		 * looks up to execute the actual stored mail, and notifies the user.
		 *
		 * @param long mailKey The key of the previously set mail
		 */
		public void Execute<T1>(long mailKey, T1 data)
		{
			byte[] b = Manager.Driver.Serialize<T1>(data);  
			Manager.Instance.ProtoMailbox.RequestExecute(mailKey, b,
					delegate(InfoPlayer infoP, byte[] propsP, byte[] profP, List<string> groups, List<string> areas, byte[] results, Error err)
					{
						if(err == Error.NONE) 
							if(Manager.LocalPlayer.Update(infoP, propsP, profP, groups, areas))
								Manager.LocalPlayer.OnNotifyUpdate();
					}
				);
			RemoveMail(mailKey);
		}
		/**
		 * Executes a mail item from the mailbox. This causes a type request, which the server
		 * looks up to execute the actual stored mail, and notifies the user.
		 *
		 * @param long mailKey The key of the previously set mail
		 * @param ReqTypeDel<T> del the request callback to notify of the error code
		 */
		public void Execute<T2>(long mailKey, ReqTypeDel<T2> del) where T2 : class
		{
			Manager.Instance.ProtoMailbox.RequestExecute(mailKey, null,
					delegate(InfoPlayer infoP, byte[] propsP, byte[] profP, List<string> groups, List<string> areas, byte[] results, Error err)
					{
						T2 obj = null;
						bool wasUpdated = false;
						if(err == Error.NONE) 
						{
							// The player update is applied before del is called, but
							// OnNotifyUpdate fires only after del returns, so callback code runs
							// before update listeners.
							wasUpdated = Manager.LocalPlayer.Update(infoP, propsP, profP, groups, areas);
							obj = Manager.Driver.Deserialize<T2>(Category.MAILBOX, "execute", results);
						}
						if(del != null)
							del(obj, err);
						if(err == Error.NONE && wasUpdated)
							Manager.LocalPlayer.OnNotifyUpdate();
					}
				);
			RemoveMail(mailKey);
		}
		/**
		 * Executes a mail item from the mailbox. This causes a type request, which the server
		 * looks up to execute the actual stored mail, and notifies the user.
		 *
		 * @param long mailKey The key of the previously set mail
		 * @param T1& data The arguments to pass to the scripting callback
		 * @param ReqTypeDel<T> del the request callback to notify of the error code
		 */
		public void Execute<T1, T2>(long mailKey, T1 data, ReqTypeDel<T2> del) where T2 : class
		{
			byte[] b = Manager.Driver.Serialize<T1>(data);
			// Declared outside the callback and captured by it. It is written only inside the
			// callback, which then reads it after del.
			bool wasUpdated = false;
			Manager.Instance.ProtoMailbox.RequestExecute(mailKey, b,
					delegate(InfoPlayer infoP, byte[] propsP, byte[] profP, List<string> groups, List<string> areas, byte[] results, Error err)
					{
						T2 obj = null;
						if(err == Error.NONE) 
						{
							wasUpdated = Manager.LocalPlayer.Update(infoP, propsP, profP, groups, areas);
							obj = Manager.Driver.Deserialize<T2>(Category.MAILBOX, "execute", results);
						}
						if(del != null)
							del(obj, err);
						if(err == Error.NONE && wasUpdated)
							Manager.LocalPlayer.OnNotifyUpdate();
					}
				);
			RemoveMail(mailKey);
		}

		/** Back end implementation of mail delivery */
		public void OnMailReceived(InfoMailHead header)
		{
			// Appends without checking for an existing key, so a header delivered twice appears
			// twice in Info.Mail.
			Info.Mail.Add(header);
			Notify(d => d.OnMailReceived(header));
		}
		/** Back end implementation of expired mail removal */
		public void OnMailExpired(long mailKey)
		{
			RemoveMail(mailKey);
			Notify(d => d.OnMailRemoved(mailKey));
        }
		/** Back end implementation of mail removal */
		public void OnMailDeleted(long mailKey)
		{
			RemoveMail(mailKey);
			Notify(d => d.OnMailRemoved(mailKey));
		}
		
		/*********
		******** INTERNAL FUNCTIONS
		*********/
		/// Helper function for removing mail
		private void RemoveMail(long mailKey)
		{
			// Removes only the first match and breaks immediately. The break also keeps the loop
			// from indexing past the cached count after RemoveAt.
			for(int i = 0, iEnd = Info.Mail.Count; i < iEnd; i++)
			{
				if(Info.Mail[i].MailKey == mailKey)
				{
					Info.Mail.RemoveAt(i);
					break;
				}
			}
		}
		/// Helper function to retrieve a mail header from
		/// internally stored mails.
		private InfoMailHead GetMail(long mailKey)
		{
			// Returns null when the key is not cached.
			InfoMailHead mail = null;
			for(int i = 0, iEnd = Info.Mail.Count; i < iEnd; i++)
			{
				if(Info.Mail[i].MailKey == mailKey)
				{
					mail = Info.Mail[i];
					break;
				}
			}
			return mail;
		}
	}
}
