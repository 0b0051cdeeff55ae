/*
 * Attempts no login: when the cached account and history disagree, Launch hands both records to
 * the handler so the user can choose.
 */
using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension
{
    public class LoginActionMismatch : LoginAction
    {
        public LoginRecord Cached { get; private set; }
        public LoginRecord History { get; private set; }

        public LoginActionMismatch(LoginRecord history, LoginRecord cache) : base()
        {
            History = history;
            Cached = cache;
        }

        public override void Launch(ILoginHandler handler)
        {
            if (handler != null)
            {
                handler.OnLoginSelectAccount(Cached, History);
            }
        }
    }
}
