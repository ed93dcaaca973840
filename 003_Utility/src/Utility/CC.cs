/*
 * Encrypts and decrypts strings with Triple DES, using the MD5 hash of a key string as the key,
 * ECB mode, ASCII text and Base64 output. Public helpers pick the key for general data,
 * URL-friendly strings, cookie pairs and passwords. The private Encrypt and Decrypt report failure
 * through a ref flag and hand back their input unchanged. Each wrapper turns that flag into a bool
 * result or an empty string. A separate pair maps decimal digits to letters and back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utility
{
    public static class CC
    {
        private static string DKey = "DATA_KEY_PLACEHOLDER";
        /// <summary>
        /// Substitutes for '=', '+', '%', '?' and '&amp;'; the extension Encrypt swaps them in
        /// after Base64 encoding and the extension Decrypt swaps them back before decoding, so the
        /// two must use the same table.
        /// </summary>
        private static string Plus = "✠";
        private static string Equal = "☀";
        private static string Percent = "♠";
        private static string Question = "░";
        private static string Empercent = "♣";
        private static string CookiesKey = "COOKIES_KEY_PLACEHOLDER";
        private static string PwdKey1 = "PASSWORD_KEY1_PLACEHOLDER";
        private static string PwdKey2 = "PASSWORD_KEY2_PLACEHOLDER";

        private static int OKey = 8;
        private static string OPlus = "℗";
        private static string OEqual = "∑";
        private static string OPercent = "_PcPcPc_";
        private static string OQuestion = "_QmQmQm_";
        private static string OEmpercent = "&";

        /// <summary>
        /// Digit d is written as arrChipher[d], so '0' becomes 'A' and '9' becomes 'J'.
        /// </summary>
        private static char[] arrChipher = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J' };

        /// <summary>
        /// Hashes strKey to 16 bytes with MD5 and uses them as a two-part Triple DES key. Text is
        /// read as ASCII, so characters outside ASCII are encoded as '?'. Any exception sets fail
        /// and returns strToEncrypt as it was.
        /// </summary>
        private static string Encrypt(string strToEncrypt, string strKey, ref bool fail)
        {

            try
            {
                TripleDESCryptoServiceProvider objDESCrypto = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider objHashMD5 = new MD5CryptoServiceProvider();

                byte[] byteHash = objHashMD5.ComputeHash(Encoding.ASCII.GetBytes(strKey));
                objHashMD5 = null;
                objDESCrypto.Key = byteHash;
                objDESCrypto.Mode = CipherMode.ECB;


                byte[] byteBuff = ASCIIEncoding.ASCII.GetBytes(strToEncrypt);
                fail = false;
                return Convert.ToBase64String(objDESCrypto.CreateEncryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
            }
            catch (Exception ex)
            {
                string Mess = ex.Message;
                fail = true;
                return strToEncrypt;
            }
        }

        /// <summary>
        /// Must use the same key string as Encrypt. On any exception, such as bad Base64, a wrong
        /// key or a padding mismatch, it sets fail and returns strEncrypted unchanged.
        /// </summary>
        private static string Decrypt(string strEncrypted, string strKey, ref bool fail)
        {


            try
            {
                TripleDESCryptoServiceProvider objDESCrypto = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider objHashMD5 = new MD5CryptoServiceProvider();

                byte[] byteHash_OLD = objHashMD5.ComputeHash(Encoding.ASCII.GetBytes(strKey));
                objHashMD5 = null;
                objDESCrypto.Key = byteHash_OLD;
                objDESCrypto.Mode = CipherMode.ECB;

                // Turns spaces back into '+', as URL form decoding turns '+' in Base64 text into
                // spaces.
                byte[] byteBuff = Convert.FromBase64String(strEncrypted.Replace(' ', '+'));
                string strDecrypted = ASCIIEncoding.ASCII.GetString(objDESCrypto.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
                objDESCrypto = null;
                fail = false;
                return strDecrypted;
            }
            catch
            {
                fail = true;
                return strEncrypted;

            }
        }

        /// <summary>
        /// On failure val keeps its original text and the result is false.
        /// </summary>
        public static bool DecryptData(ref string val)
        {
            bool fail = false;
            val = Decrypt(val, DKey, ref fail);
            return !fail;
        }
        public static bool EncryptData(ref string val)
        {
            bool fail = false;
            val = Encrypt(val, DKey, ref fail);
            return !fail;
        }

        /// <summary>
        /// Base64 output can hold '=' and '+', which are replaced, for example "ab+c=" becomes
        /// "ab✠c☀"; '/' is kept as it is.
        /// </summary>
        public static string Encrypt(this object val)
        {
            bool fail = false;
            return (Encrypt(val.ToString(), DKey, ref fail)).Replace("=", Equal).Replace("+", Plus).Replace("%", Percent).Replace("?", Question).Replace("&", Empercent);
        }
        /// <summary>
        /// On failure it returns an empty string when IsReturnNullIfError is set; otherwise it
        /// returns the input with the symbols restored.
        /// </summary>
        public static string Decrypt(this string val, bool IsReturnNullIfError = false)
        {
            bool fail = false;
            string temp = Decrypt(val.Replace(Equal, "=").Replace(Plus, "+").Replace(Percent, "%").Replace(Question, "?").Replace(Empercent, "&"), DKey, ref fail);
            return fail ? IsReturnNullIfError ? "" : temp : temp;
        }


        /// <summary>
        /// val2 becomes the day, hour, minute and second as two digits each, so 5th at 14:07:09
        /// gives "05140709". That string is the key for val1, and is then encrypted itself with
        /// CookiesKey. A failed step leaves its value unencrypted, and exceptions are swallowed.
        /// </summary>
        public static void EncryptCookies(ref string val1, ref string val2, DateTime dt)
        {
            try
            {
                val2 = dt.Day.ToString("00") + dt.Hour.ToString("00") + dt.Minute.ToString("00") + dt.Second.ToString("00");
                bool fail = false;
                val1 = Encrypt(val1, val2, ref fail);
                val2 = Encrypt(val2, CookiesKey, ref fail);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reverses EncryptCookies in order: it first recovers the timestamp key from cook2, then
        /// uses it to decrypt cook1. Any failure returns an empty string.
        /// </summary>
        public static string DecryptCookies(string cook1, string cook2)
        {
            try
            {
                bool fail = false;
                string DBD = Decrypt(cook2, CookiesKey, ref fail);
                if (fail)
                    return "";
                string returnValue = Decrypt(cook1, DBD, ref fail);
                if (fail)
                    return "";
                return returnValue;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// New values are always encrypted with PwdKey2.
        /// </summary>
        public static bool EncryptPassword(ref string val)
        {
            bool fail = false;
            val = Encrypt(val, PwdKey2, ref fail);
            return !fail;
        }
        /// <summary>
        /// Tries PwdKey2 first. Because a failed Decrypt returns its input unchanged, the retry
        /// with PwdKey1 works on the original ciphertext.
        /// </summary>
        public static bool DecryptPassword(ref string val)
        {
            bool fail = false;
            val = Decrypt(val, PwdKey2, ref fail);
            if (fail)
                val = Decrypt(val, PwdKey1, ref fail);
            return !fail;
        }

        /// <summary>
        /// Each character is parsed as an int and used as an index, so "409" becomes "EAJ". A
        /// non-digit makes zToInt return null, .Value throws, and the letters built so far are
        /// returned.
        /// </summary>
        public static string OEncrypt(string PlainText)
        {
            string CipherText = "";
            try
            {
                for (int i = 0; i < PlainText.Length; i++)
                    CipherText += arrChipher[PlainText[i].ToString().zToInt().Value];

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
            return CipherText;
        }
        /// <summary>
        /// Letters not in the table yield -1 from Array.IndexOf, which is appended as the text
        /// "-1"; "EAJ" gives back "409".
        /// </summary>
        public static string ODecrypt(string ChipherText)
        {
            string PlainText = "";
            for (int i = 0; i < ChipherText.Length; i++)
                PlainText += Array.IndexOf(arrChipher, ChipherText[i]);
            return PlainText;
        }
    }
}
