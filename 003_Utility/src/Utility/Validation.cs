/*
 * Provides extension methods on object for checking and converting text input. The zIs checks test
 * formats such as numbers, mobile numbers, e-mail, URL, IP, dates, times, file names and GSTIN.
 * Each zIsNull companion also accepts a null or empty value. The zTo conversions return a nullable
 * that is null on failure, while the Val variants throw. Date parsing reads day-month-year text,
 * and zToDateTime and zToTime build on zToDate. Past and future checks compare with the India
 * Standard Time date.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;

namespace Utility
{
    public static class Validation
    {
        #region NullOrEmpty / Select / Other

        /// <summary>
        /// Also true when ToString() returns an empty string.
        /// </summary>
        public static bool zIsNullOrEmpty(this Object Value)
        {
            return (Value == null || String.IsNullOrEmpty(Value.ToString()));
        }

        /// <summary>
        /// Treats "0" as not selected, so null, "" and "0" all return false.
        /// </summary>
        public static bool zIsSelect(this Object Value)
        {
            return Value != null && !String.IsNullOrEmpty(Value.ToString()) && Value.ToString() != "0";
        }

        /// <summary>
        /// True only for the exact text "-1"; a null value throws.
        /// </summary>
        public static bool zIsSelectOther(this Object Value)
        {
            return Value.ToString() == "-1";
        }

        #endregion

        #region URL

        public static bool zIsURL(this Object Value)
        {
            Regex TextRegex = new Regex(@"^(https?:\/\/(?:www\.|(?!www))[^\s\.]+\.[^\s]{2,}|www\.[^\s]+\.[^\s]{2,})$");
            return TextRegex.Match(Value.ToString()).Success;
        }

        public static bool zIsNullURL(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsURL(Value);
        }

        #endregion

        #region Character

        /// <summary>
        /// Letters, spaces and dots are allowed, so "A. B" passes and "A1" fails; null or empty
        /// returns false.
        /// </summary>
        public static bool zIsCharacter(this Object Value)
        {
            if (zIsNullOrEmpty(Value))
                return false;
            string strValue = Value.ToString();
            for (int i = 0; (i < strValue.Length); i++)
            {
                if (strValue[i] == '\u0020' || strValue[i] == '\u002E') // Space & Dot
                    continue;
                if (!Char.IsLetter(strValue[i]))
                    return false;
            }
            return true;
        }

        public static bool zIsNullCharacter(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsCharacter(Value);
        }
        
        #endregion

        #region Integer

        /// <summary>
        /// An unparsable or null value makes zToFloat return null, and .Value then throws; the
        /// catch turns that into false.
        /// </summary>
        public static bool zIsFloat(this Object Value, bool AllowNegative)
        {
            try
            {
                if (Value.zToFloat().Value < 0 && !AllowNegative)
                    return false;
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// The empty check comes first because Convert.ToInt32(null) returns 0, which would
        /// otherwise pass. A string such as "3.7" fails to convert and gives false.
        /// </summary>
        public static bool zIsInteger(this Object Value, bool AllowNegative)
        {
            try
            {
                if (Value.zIsNullOrEmpty())
                    return false;
                if (Value.zToInt().Value < 0 && !AllowNegative)
                    return false;
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Unlike zIsInteger there is no empty check, so null converts to 0 and passes. zIsDecimal
        /// and zIsDouble behave the same way.
        /// </summary>
        public static bool zIsInteger64(this Object Value, bool AllowNegative)
        {
            try
            {
                if (Value.zToInt64().Value < 0 && !AllowNegative)
                    return false;
            }
            catch { return false; }
            return true;
        }

        public static bool zIsDecimal(this Object Value, bool AllowNegative)
        {
            try
            {
                if (Value.zToDecimal().Value < 0 && !AllowNegative)
                    return false;
            }
            catch { return false; }
            return true;
        }

        public static bool zIsDouble(this Object Value, bool AllowNegative)
        {
            try
            {
                if (Value.zToDouble().Value < 0 && !AllowNegative)
                    return false;
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Char.IsNumber also accepts non-ASCII numeric characters. Signs and decimal points fail,
        /// so "-5" and "1.5" return false.
        /// </summary>
        public static bool zIsNumber(this Object Value)
        {
            if (zIsNullOrEmpty(Value))
                return false;
            string strValue = Value.ToString();
            for (int i = 0; (i < strValue.Length); i++)
            {
                if (!Char.IsNumber(strValue[i]))
                    return false;
            }
            return true;
        }

        public static bool zIsNullNumber(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsNumber(Value);
        }

        #endregion
        
        #region Mobile

        /// <summary>
        /// Needs exactly 10 characters, a first digit from 6 to 9, and a value that converts to a
        /// non-negative Int64. "9876543210" passes; "5876543210" and "+987654321" fail.
        /// </summary>
        public static bool zIsMobile(this Object Value)
        {
            return (Value.ToString().Length == 10 && (Value.ToString().StartsWith("9") || Value.ToString().StartsWith("8") || Value.ToString().StartsWith("7") || Value.ToString().StartsWith("6")) && Value.zIsInteger64(false));
        }

        public static bool zIsNullMobile(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsMobile(Value);
        }
        #endregion

        #region Email

        /// <summary>
        /// Lowercases first, so capitals are accepted. The domain must end in a dot and 2 to 12
        /// letters, and a '+' in the local part is rejected.
        /// </summary>
        public static bool zIsEmail(this Object Value)
        {
            Regex EmailRegexA = new Regex(@"^[_a-z0-9-]+(\.[_a-z0-9-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*(\.[a-z]{2,12})$");
            return EmailRegexA.Match(Value.ToString().ToLower()).Success;
        }

        public static bool zIsNullEmail(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsEmail(Value);
        }
        
        #endregion

        #region IP

        /// <summary>
        /// IPAddress.TryParse also accepts IPv6 text and short IPv4 forms such as "1", so this is
        /// not limited to dotted IPv4.
        /// </summary>
        public static bool zIsIPv4(this Object Value)
        {
            IPAddress ipa;
            return IPAddress.TryParse(Value.ToString(), out ipa);
        }

        public static bool zIsNullIPv4(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsIPv4(Value);
        }

        #endregion

        #region Date

        public static bool zIsDate(this Object Value)
        {
            return Value.zToDate() != null;
        }

        /// <summary>
        /// Goes through the private string overload; with ConsiderDate false, day and month may be
        /// swapped when the day-first reading is invalid.
        /// </summary>
        public static bool zIsDate(this Object Value, bool ConsiderDate)
        {
            return Value.zIsNullOrEmpty() ? false : Value.ToString().zToDate(ConsiderDate) != null;
        }

        public static bool zIsNullDate(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsDate(Value);
        }

        #endregion

        #region DateTime

        public static bool zIsDateTime(this Object Value)
        {
            return Value.zToDateTime() != null;
        }

        public static bool zIsNullDateTime(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsDateTime(Value);
        }

        #endregion

        #region Time

        public static bool zIsTime(this Object Value)
        {
            return Value.zToTime() != null;
        }

        public static bool zIsNullTime(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsTime(Value);
        }

        #endregion

        #region Past And Future Date

        /// <summary>
        /// Today counts as past here and also as future in zIsFutureDate; both compare with the
        /// India Standard Time date.
        /// </summary>
        public static bool zIsPastDate(this Object Value)
        {
            DateTime? d = Value.zToDate();
            return (d != null && d <= IndianDateTime.Today);
        }

        public static bool zIsNullPastDate(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsPastDate(Value);
        }

        public static bool zIsFutureDate(this Object Value)
        {
            DateTime? d = Value.zToDate();
            return (d != null && d >= IndianDateTime.Today);
        }

        public static bool zIsNullFutureDate(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsFutureDate(Value);
        }
        
        #endregion

        #region Phone

        /// <summary>
        /// Accepts 1 to 15 numeric characters, with no '+', spaces or dashes.
        /// </summary>
        public static bool zIsPhone(this Object Value)
        {
            return zIsNumber(Value) && Value.ToString().Length <= 15;
        }

        public static bool zIsNullPhone(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsPhone(Value);
        }

        #endregion

        #region File Name

        /// <summary>
        /// Accepts only ASCII letters, digits, '(', ')', '.', '_' and '-'; spaces fail.
        /// </summary>
        public static bool zIsFileName(this Object Value)
        {
            Regex TextRegex = new Regex(@"^[a-zA-Z0-9()._-]+$");
            return TextRegex.Match(Value.ToString()).Success;
        }
        
        public static bool zIsNullFileName(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsFileName(Value);
        }
        
        #endregion

        #region Convert

        /// <summary>
        /// Convert.ToBoolean reads "true"/"false" in any case and non-zero numbers as true. Null
        /// becomes false rather than null.
        /// </summary>
        public static bool? zToBool(this Object Value)
        {
            try
            {
                return Convert.ToBoolean(Value);
            }
            catch { return null; }
        }

        public static bool zToBoolVal(this Object Value)
        {
            return Convert.ToBoolean(Value);
        }

        /// <summary>
        /// Null becomes 0, and text like "12.5" fails and returns null. A double 12.5 is rounded to
        /// even, giving 12.
        /// </summary>
        public static int? zToInt(this Object Value)
        {
            try
            {
                return Convert.ToInt32(Value);
            }
            catch { return null; }
        }

        public static int zToIntVal(this Object Value)
        {
            return Convert.ToInt32(Value);
        }

        /// <summary>
        /// The Int64 is widened to double, so values beyond 2^53 can lose precision.
        /// </summary>
        public static double? zToInt64(this Object Value)
        {
            try
            {
                return Convert.ToInt64(Value);
            }
            catch { return null; }
        }

        public static double zToInt64Val(this Object Value)
        {
            return Convert.ToInt64(Value);
        }

        /// <summary>
        /// float.Parse uses the current culture's decimal and group separators.
        /// </summary>
        public static float? zToFloat(this Object Value)
        {
            try
            {
                return float.Parse(Value.ToString());
            }
            catch { return null; }
        }

        public static Decimal? zToDecimal(this Object Value)
        {
            try
            {
                return Convert.ToDecimal(Value);
            }
            catch { return null; }
        }

        public static double? zToDouble(this Object Value)
        {
            try
            {
                return Convert.ToDouble(Value);
            }
            catch { return null; }
        }

        #endregion

        #region To Date

        /// <summary>
        /// Uses '/' as the separator if it appears, otherwise '-'. The parts are read as day, month
        /// and year, and anything after a space in the year part, such as a time, is ignored.
        /// Missing parts, non-numbers, impossible dates and dates before 1 January 1753 all return
        /// null.
        /// </summary>
        public static DateTime? zToDate(this Object Value)
        {
            try
            {
                char slash = '-';
                if (Value.ToString().Contains('/'))
                {
                    slash = '/';
                }
                var dat = Value.ToString().Split(slash);
                int d = int.Parse(dat[0]), m = int.Parse(dat[1]), y;
                var yy = dat[2].Split(' ');
                y = int.Parse(yy[0]);
                var date = new DateTime(y, m, d);
                if (date < new DateTime(1753, 1, 1))
                    return null;
                return date;
            }
            catch { return null; }
        }

        /// <summary>
        /// Every piece split on '-', '/' or space must be numeric or "am"/"pm", so a time like
        /// "10:30" makes it return null. With ConsiderDate false, an invalid day-month reading is
        /// retried with the two swapped. For example, "3-25-y" fails as day 3 of month 25 and then
        /// becomes month 3, day 25.
        /// </summary>
        private static DateTime? zToDate(this string Value, bool ConsiderDate)
        {
            DateTime? dt = null;
            try
            {
                var dat = Value.Split('-', '/', ' ');
                foreach (var item in dat)
                    if (!zIsNumber(item) && item.ToLower() != "am" && item.ToLower() != "pm")
                        return null;
                int d = int.Parse(dat[0]), m = int.Parse(dat[1]), y = int.Parse(dat[2]);
                DateTime date;
                if (ConsiderDate)
                {
                    date = new DateTime(y, m, d);
                }
                else
                {
                    try
                    {
                        date = new DateTime(y, m, d);
                    }
                    catch
                    {
                        date = new DateTime(y, d, m);
                    }
                }
                bool flag = date < new DateTime(1753, 1, 1);
                if (!flag)
                {
                    dt = date;
                }
            }
            catch { dt = null; }
            return dt;
        }

        /// <summary>
        /// The first part is passed as the year and the third part as the day, so text in
        /// year-month-day order such as "yyyy-MM-dd" comes out right.
        /// </summary>
        public static DateTime? zToDateYMD(this Object Value)
        {
            try
            {
                char slash = '-';
                if (Value.ToString().Contains('/'))
                {
                    slash = '/';
                }
                var dat = Value.ToString().Split(slash);
                int m = int.Parse(dat[0]), d = int.Parse(dat[1]), y;
                var yy = dat[2].Split(' ');
                y = int.Parse(yy[0]);
                var date = new DateTime(m, d, y);
                if (date < new DateTime(1753, 1, 1))
                    return null;
                return date;
            }
            catch { return null; }
        }

        #endregion

        #region To Date Time

        /// <summary>
        /// The text after the date must have hour, minute and an AM/PM piece, with seconds always
        /// set to 00. "d-m-y 14:30" has no sixth piece and returns null. With "d-m-y 10:30:15 AM",
        /// "15" lands in the AM/PM slot, parsing fails and it also returns null. ToShortDateString
        /// and DateTime.Parse both use the current culture.
        /// </summary>
        public static DateTime? zToDateTime(this Object Value)
        {
            DateTime? d = null;
            try
            {
                d = Value.zToDate();
                var dat = Value.ToString().Split('-', '/', ' ', ':');
                var t = d.Value.ToShortDateString() + " " + dat[3] + ":" + dat[4] + ":00 " + dat[5];
                return DateTime.Parse(t);
            }
            catch { return null; }
        }

        #endregion

        #region To Time

        public static DateTime? zToTime(this Object Value)
        {
            // Puts today's India Standard Time date in front, so "10:30 AM" is parsed as a full
            // date-time in the format zToDateTime expects.
            Value = IndianDateTime.Today.ToString("dd-MM-yyyy") + " " + Value;
            return Value.zToDateTime();
        }

        public static DateTime zToTimeVal(this Object Value)
        {
            Value = IndianDateTime.Today.ToString("dd-MM-yyyy") + " " + Value;
            return Value.zToDateTime().Value;
        }

        #endregion

        public static string zToTallyDate(this Object Value)
        {
            // Tries the date-time form first, then the plain date; if both are null, .Value
            // throws.
            return (Value.zToDateTime() ?? Value.zToDate()).Value.ToString("yyyyMMdd");
        }

        #region Amount formate

        public static string AmountFormat(this decimal Amount)
        {
            // "{0:n}" adds group separators and two decimals in the current culture, for example
            // 1234.5 becomes "1,234.50" under en-US.
            return string.Format("{0:n}", Amount);
        }
        public static string AmountFormat(this double Amount)
        {
            return string.Format("{0:n}", Amount);
        }
        public static string AmountFormat(this int Amount)
        {
            return string.Format("{0:n}", Amount);
        }
        #endregion

        #region String to Letter, Number Only

        public static string zStringToLetter(this string Input)
        {
            return new string(Input.Where(c => Char.IsLetter(c)).ToArray());
        }

        public static string zStringToDigit(this string Input)
        {
            return new string(Input.Where(c => Char.IsDigit(c)).ToArray());
        }

        /// <summary>
        /// Keeps digits, '.', '+' and '-' wherever they appear, so "Rs. -1,200.50" becomes
        /// ".-1200.50".
        /// </summary>
        public static string zStringToNonLetter(this string Input)
        {
            return Regex.Replace(Input, "[^0-9.+-]", "");
        }

        public static string zStringToAlphaNumeric(this string Input)
        {
            return new string(Input.Where(c => Char.IsLetterOrDigit(c)).ToArray());
        }

        #endregion

        public static string zGetFileName(this string Input)
        {
            // Every character outside the listed set becomes '_', so "a b/c.txt" becomes
            // "a_b_c.txt".
            return Regex.Replace(Input, @"[^0-9a-zA-Z()_+{}.,';\]\[=]", "_");
        }

        #region Validate GSTIN

        public static bool zIsGST(this Object Value)
        {
            // Fixed layout: 2 digits, 4 letters, 1 letter or digit, 4 digits, 1 letter, 1 digit, 1
            // letter and an optional last letter or digit. Both 14- and 15-character values match.
            Regex EmailRegexA = new Regex(@"^([0-9]){2}([a-zA-Z]){4}([0-9]|[a-zA-Z]){1}([0-9]){4}([a-zA-Z]){1}([0-9]){1}([a-zA-Z]){1}([0-9]|[a-zA-Z]){1}?$");
            return EmailRegexA.Match(Value.ToString()).Success;
        }
        public static bool zIsNullGST(this Object Value)
        {
            return zIsNullOrEmpty(Value) || zIsGST(Value);
        }
        #endregion

    }
}
