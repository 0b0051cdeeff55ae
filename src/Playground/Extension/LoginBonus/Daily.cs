/*
 * Finds the daily login bonus as a mailbox message tagged "lib_login_daily" and claims it by
 * executing that mail. Each call rescans the mail list and takes the first tagged message in list
 * order.
 */
using MsgPack;
using System;
using System.Collections.Generic;

using Playground.App;
using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension.LoginBonus
{
    public class Daily
    {
        public static bool IsAvailable()
        {
            return FindFirstLoginMail() != null;
        }

        /// <summary>
        /// With no tagged mail, del gets a null result and NOT_FOUND and no request is made. The
        /// class constraint on T is what allows null to be passed.
        /// </summary>
        public static void Claim<T>(ReqTypeDel<T> del) where T : class
        {
            InfoMailHead daily_mail = FindFirstLoginMail();
    		
            if (daily_mail == null)
            {
                if (del != null) 
                    del(null, Error.NOT_FOUND);
                return;
            }
    		
            // The result and error are forwarded unchanged.
            MM.LocalMailbox.Execute<T>(daily_mail.MailKey, delegate(T result, Error err) {
                if (del != null)
                    del(result, err);
            });
        }	

        const string tagKey = "lib_login_daily";

        static InfoMailHead FindFirstLoginMail() 
        {
            InfoMailHead result = null;
            List<InfoMailHead> list = MM.LocalMailbox.Info.Mail;
            
            for (int i = 0, count = list.Count; i < count; ++i) 
            {
                if (list[i].Tags.Contains(tagKey)) 
                {
                    result = list[i];
                    break;
                }
            }

            return result;
        }
    }
}
