/*
 * Checks the Utility library in four areas. The z-prefixed string extensions parse dates and
 * numbers and validate mobile, email and GST text, returning null or false on bad input. CC
 * encrypts and decrypts round trips, and its Decrypt falls back on text that isn't ciphertext.
 * FileWriteD writes log and error files under the app's base directory and moves an oversized log
 * aside. IndianDateTime runs at a fixed offset from UTC.
 */
using System;
using System.IO;
using Utility;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Fact]
        public void Validation_ChecksAndConvertsTypedValues()
        {
            Assert.Equal(new DateTime(2024, 3, 15), "15-03-2024".zToDate());
            // A slash-separated date with a time still yields a date with no time part.
            Assert.Equal(new DateTime(2024, 3, 15), "15/03/2024 10:30".zToDate());
            // A 12-hour "10:05 PM" comes back as hour 22.
            Assert.Equal(new DateTime(2024, 3, 15, 22, 5, 0), "15-03-2024 10:05 PM".zToDateTime());
            // zToTallyDate gives eight digits, year-month-day, whether or not a time follows.
            Assert.Equal("20240315", "15-03-2024 10:05 PM".zToTallyDate());
            Assert.Equal("20240315", "15-03-2024".zToTallyDate());
            Assert.Equal(12, "12".zToInt());
            Assert.Equal(12.5m, "12.5".zToDecimal());
            // The flag decides whether a leading minus is accepted.
            Assert.True("-3".zIsInteger(true));
            Assert.False("-3".zIsInteger(false));
            Assert.True("9876543210".zIsMobile());
            // Both numbers have ten digits and differ only in the first one, so the mobile check
            // looks at more than length.
            Assert.False("5876543210".zIsMobile());
            Assert.True("a.b@example.com".zIsEmail());
            Assert.True("27AAPFU0939F1ZV".zIsGST());
            // The same text cut short by two characters is refused, and zIsNullGST accepts an
            // empty value.
            Assert.False("27AAPFU0939F1".zIsGST());
            Assert.True("".zIsNullGST());
        }

        [Fact]
        public void Validation_RefusesWhatIsNotADateOrNumber()
        {
            // An impossible day, free text and a far-past year all give null instead of throwing.
            Assert.Null("31-02-2024".zToDate());
            Assert.Null("not a date".zToDate());
            Assert.Null("01-01-1700".zToDate());
            Assert.False("abc".zIsDate(true));
            Assert.Null("abc".zToInt());
            Assert.False("98765".zIsMobile());
        }

        [Fact]
        public void CC_EncryptsAndDecryptsDataCookiesAndPasswords()
        {
            string enc = CC.Encrypt("Client 42?&");
            Assert.NotEqual("Client 42?&", enc);
            // Encrypt gives the same output for the same input, and the output contains no '='.
            Assert.Equal(enc, CC.Encrypt("Client 42?&"));
            Assert.DoesNotContain("=", enc);
            Assert.Equal("Client 42?&", enc.Decrypt());

            string data = "payload";
            // The ref overloads replace the string in place and report success with true.
            Assert.True(CC.EncryptData(ref data));
            Assert.True(CC.DecryptData(ref data));
            Assert.Equal("payload", data);

            // The key starts empty and EncryptCookies fills it from the given time. DecryptCookies
            // needs both the cookie and that key.
            string cookie = "session-1", key = "";
            CC.EncryptCookies(ref cookie, ref key, new DateTime(2024, 1, 2, 3, 4, 5));
            Assert.Equal("session-1", CC.DecryptCookies(cookie, key));

            string pwd = "S3cret!";
            Assert.True(CC.EncryptPassword(ref pwd));
            Assert.NotEqual("S3cret!", pwd);
            Assert.True(CC.DecryptPassword(ref pwd));
            Assert.Equal("S3cret!", pwd);

            Assert.Equal("BCD", CC.OEncrypt("123"));
            Assert.Equal("123", CC.ODecrypt("BCD"));
        }

        [Fact]
        public void CC_TextThatDoesNotDecrypt()
        {
            // With true, Decrypt returns "" for text it cannot decrypt. By default it returns the
            // input unchanged.
            Assert.Equal("", "not-encrypted".Decrypt(true));
            Assert.Equal("not-encrypted", "not-encrypted".Decrypt());
            string val = "garbage";
            Assert.False(CC.DecryptPassword(ref val));
            // A cookie and key that don't belong together decrypt to "".
            Assert.Equal("", CC.DecryptCookies("x", "y"));
        }

        /// <summary>
        /// The folders are joined with a backslash, as FileWriteD names them.
        /// </summary>
        static string LogFolder(string sub) => AppDomain.CurrentDomain.BaseDirectory + "\\" + sub;

        [Fact]
        public void FileWriteD_WritesErrorAndLogFiles()
        {
            // A fresh name on each run keeps files from earlier runs out of the assertions.
            string name = "utest_" + Guid.NewGuid().ToString("N");
            FileWriteD.Log(name, false, false, "Sync", "42 rows");
            FileWriteD.Error(name, false, false, "Failed", "boom", "src", "stack");
            string log = File.ReadAllText(LogFolder("LogFiles") + "\\" + name + ".txt");
            Assert.Contains("Title: Sync", log);
            Assert.Contains("Data:42 rows", log);
            // Errors are written under ErroFiles and logs under LogFiles.
            string err = File.ReadAllText(LogFolder("ErroFiles") + "\\" + name + ".txt");
            Assert.Contains("Title: Failed", err);
            Assert.Contains("boom", err);
        }

        [Fact]
        public void FileWriteD_MovesALogFilePastItsSizeAside()
        {
            string name = "utest_big_" + Guid.NewGuid().ToString("N");
            FileWriteD.Log(name, false, false, "First", "x");
            string path = LogFolder("LogFiles") + "\\" + name + ".txt";
            // 1100 KB is written straight into the log, so the next Log call finds the file over
            // its size.
            File.WriteAllText(path, new string('x', 1100 * 1024));
            FileWriteD.Log(name, false, false, "Next", "y");
            // After the move the log holds only the new entry, under 1 KB, and exactly one file
            // matching name_*$.txt sits beside it.
            Assert.True(new FileInfo(path).Length < 1024);
            // Backslashes become forward slashes so that GetDirectoryName finds the folder where a
            // backslash is not a path separator.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(path.Replace('\\', '/'))), name + "_*$.txt"));
        }

        [Fact]
        public void IndianDateTime_IsUtcPlusFiveThirty()
        {
            var diff = IndianDateTime.Now - DateTime.UtcNow;
            // UTC+5:30 is 330 minutes, and the range allows one minute either way for the time
            // between the two reads.
            Assert.InRange(diff.TotalMinutes, 329, 331);
            Assert.Equal(IndianDateTime.Now.Date, IndianDateTime.Today);
        }
    }
}
