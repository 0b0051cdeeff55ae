// Stand-in for the game's backend server: the auth endpoint, answering the SDK's reply lines.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Playground;

namespace PlaygroundServer
{
    /// <summary>
    /// `POST /auth/api/{game}/{stage}/{build}/{op}` with the SDK's JSON. Playground accounts (type 0)
    /// are kept by name; Google (2) and Game Center (1) sign-ins can't be verified here and are refused.
    /// Replies: `token,socketHost,gKey,pKey,4,0,none` for a sign-in, `ok,&lt;n&gt;` for lookup and
    /// link codes, `failed,&lt;reason&gt;` otherwise.
    /// </summary>
    public class Auth
    {
        private readonly Store m_store;

        public Auth(Store store)
        {
            m_store = store;
        }

        public async Task Handle(HttpContext context)
        {
            string op = (string)context.Request.RouteValues["op"];
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            string reply;
            try
            {
                using (JsonDocument json = JsonDocument.Parse(body))
                {
                    lock (m_store)
                    {
                        reply = Answer(op, json.RootElement, context.Request.Host.Host);
                    }
                }
            }
            catch (JsonException)
            {
                reply = "failed,bad_json";
            }
            catch (Exception e)
            {
                Console.WriteLine("[PlaygroundServer] auth " + op + ": " + e);
                reply = "failed,exception";
            }
            Console.WriteLine("[PlaygroundServer] auth " + op + " -> " + reply.Split(',')[0]);
            context.Response.ContentType = "text/plain";
            await context.Response.WriteAsync(reply);
        }

        private string Answer(string op, JsonElement json, string host)
        {
            if (op == "link")
            {
                return Link(json, host);
            }
            string failure = Refusal(json);
            if (failure != null)
            {
                return failure;
            }
            Account account;
            bool known = m_store.Accounts.TryGetValue(Text(json, "name"), out account);
            bool passOk = known && account.Pass == Text(json, "pass");
            switch (op)
            {
                case "create":
                    // "create" signs in to an existing account too, when the password matches.
                    if (!known)
                    {
                        return SignIn(NewAccount(json, m_store.NewPlayer().PKey), host);
                    }
                    return passOk ? SignIn(account, host) : "failed,invalid_auth_inuse";
                case "validate":
                    return passOk ? SignIn(account, host) : "failed,invalid_user";
                case "lookup":
                    return passOk ? "ok," + account.PKey : "failed,invalid_user";
                case "genLinkToken":
                {
                    if (!passOk)
                    {
                        return "failed,invalid_user";
                    }
                    string code = Random.Shared.Next(100000, 1000000).ToString();
                    m_store.LinkCodes[code] = account.PKey;
                    return "ok," + code;
                }
                case "useLinkToken":
                {
                    // The account (made if new) moves to the player the code was made for.
                    long pKey;
                    if (known && !passOk)
                    {
                        return "failed,invalid_user";
                    }
                    if (!m_store.LinkCodes.Remove(Text(json, "code") ?? string.Empty, out pKey))
                    {
                        return "failed,invalid_token";
                    }
                    (known ? account : NewAccount(json, pKey)).PKey = pKey;
                    return "ok," + pKey;
                }
                default:
                    return "failed,invalid_data";
            }
        }

        /// <summary>
        /// {src, force, dst}: the signed-in account (src) gets a second sign-in (dst) for its player;
        /// a dst that already opens another player moves only with force.
        /// </summary>
        private string Link(JsonElement json, string host)
        {
            JsonElement src = json.GetProperty("src");
            JsonElement dst = json.GetProperty("dst");
            string failure = Refusal(src) ?? Refusal(dst);
            if (failure != null)
            {
                return failure;
            }
            Account source;
            if (!Find(src, out source))
            {
                return "failed,invalid_user";
            }
            Account target;
            if (!m_store.Accounts.TryGetValue(Text(dst, "name"), out target))
            {
                return SignIn(NewAccount(dst, source.PKey), host);
            }
            if (target.Pass != Text(dst, "pass"))
            {
                return "failed,invalid_user";
            }
            if (target.PKey != source.PKey && !(json.TryGetProperty("force", out JsonElement force) && force.ValueKind == JsonValueKind.True))
            {
                return "failed,account_already_assigned";
            }
            target.PKey = source.PKey;
            return SignIn(target, host);
        }

        /// <summary>Null for a Playground account with a name and password; otherwise the failure line.</summary>
        private static string Refusal(JsonElement json)
        {
            int type = json.TryGetProperty("type", out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : -1;
            if (type == (int)AccountType.GAME_CENTER || type == (int)AccountType.GOOGLE)
            {
                return "failed,invalid_auth_data";
            }
            if (type != (int)AccountType.PLAYGROUND)
            {
                return "failed,invalid_auth_type";
            }
            return string.IsNullOrEmpty(Text(json, "name")) || string.IsNullOrEmpty(Text(json, "pass")) ? "failed,invalid_auth_format" : null;
        }

        private bool Find(JsonElement json, out Account account)
        {
            return m_store.Accounts.TryGetValue(Text(json, "name"), out account) && account.Pass == Text(json, "pass");
        }

        private Account NewAccount(JsonElement json, long pKey)
        {
            Account account = new Account { Name = Text(json, "name"), Pass = Text(json, "pass"), PKey = pKey };
            m_store.Accounts[account.Name] = account;
            return account;
        }

        private static string SignIn(Account account, string host)
        {
            account.Token = Guid.NewGuid().ToString("N");
            // The SDK opens wss://<socketHost>:443/fe/game; "none": no chat server.
            return account.Token + "," + host + "," + Store.GKey + "," + account.PKey + ",4,0,none";
        }

        private static string Text(JsonElement json, string name)
        {
            return json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }
    }
}
