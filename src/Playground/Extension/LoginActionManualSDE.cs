/*
 * Runs a Playground login with a given record and reports the outcome, saving the record as the
 * last history entry on success.
 */
using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension
{
    public class LoginActionManualSDE : LoginAction
    {
        private LoginRecordSDE Record { get; set; }

        public LoginActionManualSDE(LoginRecordSDE record)
        {
            this.Record = record;
        }

        public override void Launch(ILoginHandler handler)
        {
            Record.Launch(delegate(Error err)
            {
                if (handler != null)
                {
                    if (err == Error.NONE)
                    {
                        LoginManager.Instance.History.Last = this.Record;
                        handler.OnLoginSuccess();
                    }
                    else if (err == Error.INVALID_AUTH_FORMAT)
                    {
                        handler.OnLoginManualBadCredentials(err);
                    }
                    else if (err == Error.INVALID_AUTH_DATA)
                    {
                        // The same bad-data error is reported as a taken account when the login
                        // manager defaults to creating accounts, and as invalid credentials
                        // otherwise.
                        if (LoginManager.Instance.DefaultToCreate)
                        {
                            handler.OnLoginManualAccountTaken(err);
                        }
                        else
                        {
                            handler.OnLoginManualInvalidCredentials(err);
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
