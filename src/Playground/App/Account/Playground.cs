/*
 * Manages accounts identified by a name and password: it logs in to or creates the account on the
 * game server, generates and links one-time codes, and keeps the credentials encrypted in
 * PlayerPrefs. Each request body is hand-built JSON with Name and Pass run through JsonEscape,
 * posted over HTTPS to Manager.ServerIP on port 443. Start loads stored credentials when Name is
 * unset, so a parameterless instance can log in again from saved data. A successful transport call
 * re-saves the credentials under new salts.
 */
using UnityEngine;
using System.Text;
using Playground;

namespace Playground.App.Account
{
    public class Playground : Account
    {
        public string Name {get;set;}
        public string Pass {get;set;}

        /// <summary>
        /// Restores credentials from PlayerPrefs; the two-argument constructor skips this and keeps
        /// only what it is given.
        /// </summary>
        public Playground()
        {
            LoadLocalData ();
        }

        public Playground(string name, string pass)
        {
            Name = name;
            Pass = pass;
        }

        /// <summary>
        /// Accepts only "0::::first;;;;second" shapes: exactly two non-empty sections around "::::"
        /// with the first equal to "0", then exactly two fields around ";;;;". Empty pieces are
        /// dropped before counting, so "0::::alice;;;;pw" is true, while "1::::alice;;;;pw" and
        /// "0::::alice" are false, and so is null.
        /// </summary>
        public static bool ValidateKeyChainData(string data)
        {
            bool ret = false;
            if (data != null)
            {
                string[] sections = data.Split (new string[] {"::::"}, System.StringSplitOptions.RemoveEmptyEntries);
                if(sections.Length == 2 && sections[0] == "0")
                {
                    string[] fields = sections [1].Split (new string[] {";;;;"}, System.StringSplitOptions.RemoveEmptyEntries);
                    ret = fields.Length == 2 && fields [0] != string.Empty && fields [1] != string.Empty;
                }
            }
            return ret;
        }

        public override void Start (ReqDel d = null)
        {
            var self = this;

            // With Name unset, credentials come from storage; if either is still null afterwards,
            // INVALID_STATE is reported and nothing is sent.
            if (Name == null)
                LoadLocalData();

            if (Name == null || Pass == null) {
                if (d != null)
                    d (Error.INVALID_STATE);
                return;
            }

            string action = string.Empty;

            string input = "{\"type\":" + (int)AccountType.PLAYGROUND +",\"name\":\"" + JsonEscape(Name) + "\",\"pass\":\"" + JsonEscape(Pass) + "\"}";

            if (Create)
            {
                action = CreateEndpoint;
            }
            else
            {
                action = ValidateEndpoint;
            }

            string server = "https://";
            int port = 443;

            // The response is parsed before saving, and the save runs on any transport success,
            // whatever HandleLoginResponse returns.
            Transport.Http.Post(server + Manager.ServerIP, port, action, Encoding.UTF8.GetBytes(input), (data, err) => {
                if (err == Error.NONE)
                {
                    err = self.HandleLoginResponse(data);
                    self.SaveLocalData();
                }

                if (d != null)
                    d (err);
            });
        }

        private static string JsonEscape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public override AccountType GetAccountType () {
            return AccountType.PLAYGROUND;
        }

        public override string GetAccountKey () {
            return Name;
        }

        /// <summary>
        /// Name and Pass must be non-null here, since JsonEscape iterates them.
        /// </summary>
        public override string GetLinkInfo () {
            return "{\"type\":" + (int)GetAccountType() +",\"name\":\"" + JsonEscape(Name) + "\",\"pass\":\"" + JsonEscape(Pass) + "\"}";
        }

        /// <summary>
        /// Posts the credentials plus a code to the link endpoint. A reply whose first
        /// comma-separated field is "failed" becomes PLAYER_LOGIN_FAILED; any other reply keeps
        /// err, and transport errors pass through unchanged.
        /// </summary>
        public void linkToken(string code, ReqDel d = null) {
            string action = LinkTokenEndpoint;

            string input = "{\"type\":" + (int)GetAccountType() +",\"name\":\"" + JsonEscape(Name) + "\",\"pass\":\"" + JsonEscape(Pass)  + "\", \"code\":\"" + code + "\"}";

            string server = "https://";
            int port = 443;

            Transport.Http.Post(server + Manager.ServerIP, port, action, Encoding.UTF8.GetBytes(input), (data, err) => {

                if (err == Error.NONE)
                {
                    // The reply is decoded with Encoding.Default and only its first
                    // comma-separated field is checked.
                    string text = System.Text.Encoding.Default.GetString (data);
                    string[] split = text.Split(new char[]{ ',' });
                    
                    if (string.Equals("failed", split[0]))
                    {
                        err = Error.PLAYER_LOGIN_FAILED;
                    }
                }
                
                if(d != null)
                    d (err);

            });
        }

        /// <summary>
        /// Asks the server to generate a code for these credentials and hands the delegate the code
        /// plus an Error; the code stays null on any failure.
        /// </summary>
        public void genCode(ReqStringDel d = null) {
            string action = GenTokenEndpoint;
            string input = "{\"type\":" + (int)AccountType.PLAYGROUND +",\"name\":\"" + JsonEscape(Name) + "\",\"pass\":\"" + JsonEscape(Pass) + "\"}";
            string server = "https://";
            int port = 443;

            Transport.Http.Post(server + Manager.ServerIP, port, action, Encoding.UTF8.GetBytes(input), (data, err) => {
                string code = null;

                if (err == Error.NONE)
                {
                    string text = System.Text.Encoding.Default.GetString (data);
                    string[] split = text.Split(new char[]{ ',' });
                    
                    if (string.Equals("failed", split[0]))
                    {
                        Debug.Log("AccountMNet.getCode() Failed to auth on the server.");
                        err = Error.PLAYER_LOGIN_FAILED;
                    }
                    else
                    {
                        // A reply such as "ok,ABC123" yields "ABC123"; success replies are
                        // expected to carry at least two fields.
                        code = split[1];
                    }
                }

                if(d != null)
                    d (code, err);
            });

        }

        public override void DeleteLocalData () {
            PlayerPrefs.DeleteKey (Manager.PlaygroundAccountCryptoSaltLocation);
            PlayerPrefs.DeleteKey (Manager.PlaygroundAccountCryptoPassLocation);
            PlayerPrefs.DeleteKey (Manager.PlaygroundAccountEncUserLocation);
            PlayerPrefs.DeleteKey (Manager.PlaygroundAccountEncPassLocation);
            base.DeleteLocalData ();
        }

        /// <summary>
        /// Each save draws two new 64-length salts, encrypts both name and password with them, and
        /// stores all four strings before the base class saves its own data.
        /// </summary>
        public override void SaveLocalData () {
            string salt1 = Crypto.SaltGen (64);
            string salt2 = Crypto.SaltGen (64);

            string encName = Crypto.Encrypt (Name, salt2, salt1);
            string encPass = Crypto.Encrypt (Pass, salt2, salt1);

            PlayerPrefs.SetString (Manager.PlaygroundAccountCryptoSaltLocation, salt1);
            PlayerPrefs.SetString (Manager.PlaygroundAccountCryptoPassLocation, salt2);
            PlayerPrefs.SetString (Manager.PlaygroundAccountEncUserLocation, encName);
            PlayerPrefs.SetString (Manager.PlaygroundAccountEncPassLocation, encPass);

            base.SaveLocalData ();
        }

        /// <summary>
        /// Decrypts with the same argument order as SaveLocalData (salt2, then salt1); swapping
        /// them would not recover the stored values.
        /// </summary>
        public override void LoadLocalData () {
            string salt1 = PlayerPrefs.GetString (Manager.PlaygroundAccountCryptoSaltLocation);
            string salt2 = PlayerPrefs.GetString (Manager.PlaygroundAccountCryptoPassLocation);
            string encName = PlayerPrefs.GetString (Manager.PlaygroundAccountEncUserLocation);
            string encPass  = PlayerPrefs.GetString (Manager.PlaygroundAccountEncPassLocation);

            string name = Crypto.Decrypt (encName, salt2, salt1);
            string pass = Crypto.Decrypt (encPass, salt2, salt1);

            this.Name = name;
            this.Pass = pass;
        }
    }
}
