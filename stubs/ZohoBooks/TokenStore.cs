// Stand-in token book shared by the ZohoBooks and ProductWeb stubs, used by tests and local runs;
// not the real service.
//
// Both stubs read and write one file, <tokenDir>/tokens.json (tokenDir = the third command-line
// argument / Start() argument of each stub, else the stub's own data folder). Start both stubs with
// the same tokenDir and a token issued by ProductWeb (CFBOL.aspx CF=1/CF=2) or by the ZohoBooks
// accounts stand-in (/oauth/v2/token) is accepted by the ZohoBooks API. The file is re-read on every
// check, so a token written by the other process is seen at once.
//
// tokens.json:
// { "access_tokens":  [ { "token": "1000.<hex>", "expires_utc": "...", "client_id": 101, "zoho_app": 1, "oauth_client_id": null } ],
//   "refresh_tokens": [ { "token": "1000.<hex>", "client_id": null, "zoho_app": null, "oauth_client_id": "YOUR_CLIENT_ID" } ],
//   "used_codes":     [ "<authorization codes already exchanged>" ] }
// An access token lives one hour (Zoho's expires_in 3600); expired ones are dropped on the next write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Newtonsoft.Json;

namespace Stubs.ZohoBooks
{
    public class TokenEntry
    {
        public string token { get; set; }
        public DateTime? expires_utc { get; set; }
        public int? client_id { get; set; }
        public int? zoho_app { get; set; }
        public string oauth_client_id { get; set; }
    }

    public class TokenFile
    {
        public List<TokenEntry> access_tokens { get; set; } = new List<TokenEntry>();
        public List<TokenEntry> refresh_tokens { get; set; } = new List<TokenEntry>();
        public List<string> used_codes { get; set; } = new List<string>();
    }

    public class TokenStore
    {
        public const int AccessTokenSeconds = 3600;
        static readonly object FileLock = new object();
        public string FilePath { get; private set; }

        public TokenStore(string tokenDir)
        {
            Directory.CreateDirectory(tokenDir);
            FilePath = Path.Combine(tokenDir, "tokens.json");
        }

        public static string NewToken()
        {
            byte[] b = new byte[16], c = new byte[16];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(b); rng.GetBytes(c); }
            return "1000." + BitConverter.ToString(b).Replace("-", "").ToLower() + "." + BitConverter.ToString(c).Replace("-", "").ToLower();
        }

        TokenFile Read()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    if (!File.Exists(FilePath)) return new TokenFile();
                    var f = JsonConvert.DeserializeObject<TokenFile>(File.ReadAllText(FilePath));
                    return f ?? new TokenFile();
                }
                catch (Exception) when (i < 20) { Thread.Sleep(25); }
            }
        }

        void Write(TokenFile f)
        {
            f.access_tokens = f.access_tokens.Where(t => t.expires_utc == null || t.expires_utc > DateTime.UtcNow).ToList();
            string tmp = FilePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(f, Formatting.Indented));
            if (File.Exists(FilePath)) File.Replace(tmp, FilePath, null);
            else File.Move(tmp, FilePath);
        }

        T Update<T>(Func<TokenFile, T> change)
        {
            lock (FileLock)
            {
                var f = Read();
                T result = change(f);
                Write(f);
                return result;
            }
        }

        public bool IsValidAccessToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return false;
            lock (FileLock)
                return Read().access_tokens.Any(t => t.token == token && (t.expires_utc == null || t.expires_utc > DateTime.UtcNow));
        }

        public TokenEntry IssueAccessToken(int? clientId, int? zohoApp, string oauthClientId)
        {
            var e = new TokenEntry { token = NewToken(), expires_utc = DateTime.UtcNow.AddSeconds(AccessTokenSeconds), client_id = clientId, zoho_app = zohoApp, oauth_client_id = oauthClientId };
            return Update(f => { f.access_tokens.Add(e); return e; });
        }

        /// <summary>A legacy authtoken (32 hex digits, no expiry), accepted as an access token.</summary>
        public TokenEntry IssueLegacyToken()
        {
            var e = new TokenEntry { token = NewToken().Substring(5, 32) };
            return Update(f => { f.access_tokens.Add(e); return e; });
        }

        /// <summary>Ends an access token's hour now, as when it runs out while a program still holds it.</summary>
        public void Expire(string token)
        {
            Update(f =>
            {
                foreach (var t in f.access_tokens.Where(t => t.token == token)) t.expires_utc = DateTime.UtcNow.AddSeconds(-1);
                return true;
            });
        }

        /// <summary>The latest access token of a product client for a Zoho app that is still good for five minutes, or null.</summary>
        public TokenEntry FindAccessToken(int clientId, int zohoApp)
        {
            lock (FileLock)
                return Read().access_tokens.Where(t => t.client_id == clientId && t.zoho_app == zohoApp && t.expires_utc > DateTime.UtcNow.AddMinutes(5))
                    .OrderByDescending(t => t.expires_utc).FirstOrDefault();
        }

        public TokenEntry IssueRefreshToken(int? clientId, int? zohoApp, string oauthClientId)
        {
            var e = new TokenEntry { token = NewToken(), client_id = clientId, zoho_app = zohoApp, oauth_client_id = oauthClientId };
            return Update(f => { f.refresh_tokens.Add(e); return e; });
        }

        public TokenEntry FindRefreshToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (FileLock)
                return Read().refresh_tokens.FirstOrDefault(t => t.token == token);
        }

        /// <summary>Marks an authorization code as exchanged; false if it already was.</summary>
        public bool UseCode(string code)
        {
            return Update(f =>
            {
                if (f.used_codes.Contains(code)) return false;
                f.used_codes.Add(code);
                return true;
            });
        }
    }
}
