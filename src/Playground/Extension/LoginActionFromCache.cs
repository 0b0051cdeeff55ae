/*
 * Resumes a login from the locally cached account. The constructor builds a login record for the
 * cached account type, and Launch runs that record and maps its result to the handler. A success
 * stores the record as the latest history entry. For a non-guest Playground record, bad-format and
 * bad-data errors go to the manual credential callbacks instead of the standard mapping.
 */
using System;
using Playground.App;

using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension
{
    public class LoginActionFromCache : LoginAction
    {
        public LoginRecord Record { get; private set; }

        /// <summary>
        /// When no record is built from the cached account type, the last history record is
        /// used instead.
        /// </summary>
        public LoginActionFromCache() : base()
        {
            // Only these four types build a record; any other cached type leaves Record null at
            // this point.
            switch (MM.CachedAccountType())
            {
                case AccountType.FACEBOOK:
                    Record = new LoginRecordFacebook();
                    break;

                case AccountType.GOOGLE:
                    Record = LoginRecordGooglePlay.CreateFromCache();
                    break;

                case AccountType.PLAYGROUND:
                    Record = LoginRecordSDE.CreateFromCache();
                    break;

                case AccountType.GAME_CENTER:
                    Record = LoginRecordGameCenter.CreateFromCache();
                    break;
            }

            if (Record == null)
                Record = LoginManager.Instance.History.Last;
        }

        public override void Launch(ILoginHandler handler)
        {
            // History is updated only inside the handler null check, so a launch without a handler
            // records nothing, even on success.
            Record.Launch(delegate(Error err)
            {
                if (handler != null)
                {
                    if (err == Error.NONE)
                    {
                        LoginManager.Instance.History.Last = this.Record;
                        handler.OnLoginSuccess();
                    }
                    else if (Record.Type == AccountType.PLAYGROUND)
                    {
                        // The cast relies on every Playground-type record being a LoginRecordSDE.
                        LoginRecordSDE recordSDE = (LoginRecordSDE) Record;

                        // Guest errors skip the manual credential callbacks and go straight to the
                        // standard mapping.
                        if (recordSDE.IsGuest())
                        {
                            StandardErrorHandler(handler, err);
                        }
                        else if (err == Error.INVALID_AUTH_FORMAT)
                        {
                            handler.OnLoginManualBadCredentials(err);
                        }
                        else if (err == Error.INVALID_AUTH_DATA)
                        {
                            handler.OnLoginManualInvalidCredentials(err);
                        }
                        else
                        {
                            StandardErrorHandler(handler, err);
                        }
                    }
                    else
                    {
                        StandardErrorHandler(handler, err);
                    }
                }
            });
        }
    }
}
