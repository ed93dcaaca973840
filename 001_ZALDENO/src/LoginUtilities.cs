using System;
using System.Web;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Sign-in helpers for the web pages: the session key of the signed-in client and the stored
    /// login passwords.
    /// </summary>
    public static class LoginUtilities
    {
        /// <summary>
        /// Session key under which the signed-in client's ClientId is kept.
        /// </summary>
        public static string SessionId = "ClientId";

        /// <summary>
        /// True when the session holds a signed-in client. When it does not and IsRedirectToLogin
        /// is set, the user is sent to the login page. Outside a web request (no HttpContext or no
        /// session) it returns false and does nothing else.
        /// </summary>
        public static bool CheckSession(bool IsRedirectToLogin)
        {
            HttpContext Context = HttpContext.Current;
            if (Context == null || Context.Session == null) return false;
            if (!Validation.zIsNullOrEmpty(Context.Session[SessionId])) return true;
            if (IsRedirectToLogin) Context.Response.Redirect("~/Login.aspx", true);
            return false;
        }

        /// <summary>
        /// The signed-in client's id, 0 when nobody is signed in.
        /// </summary>
        public static int GetClientId()
        {
            return BU.GetClientId();
        }

        /// <summary>
        /// Adds a login for the client. The password is stored encrypted (CC.EncryptPassword)
        /// together with a salt of its own, kept in PwdSalt.
        /// </summary>
        public static void CreateLogin(int ClientId, string UserName, string Password)
        {
            string PwdSalt = Guid.NewGuid().ToString("N").Substring(0, 8);
            string DBPassword = Password + PwdSalt;
            CC.EncryptPassword(ref DBPassword);
            DX.Insert(new Logins { ClientId = ClientId, Username = UserName, Password = DBPassword, PwdSalt = PwdSalt });
        }

        /// <summary>
        /// The plain password of a stored login: Password decrypted, with its salt taken off the
        /// end (the reverse of CreateLogin).
        /// </summary>
        public static string GetDBPassword(string Password, string PwdSalt)
        {
            string PlainPassword = Password;
            CC.DecryptPassword(ref PlainPassword);
            if (!Validation.zIsNullOrEmpty(PwdSalt) && PlainPassword.EndsWith(PwdSalt))
                PlainPassword = PlainPassword.Substring(0, PlainPassword.Length - PwdSalt.Length);
            return PlainPassword;
        }
    }
}
