using System.Xml.Serialization;

namespace ZALDENO.Tally
{
    /// <summary>
    /// Tally's answer to an import (bare or inside an ENVELOPE), or an error answer. LINEERROR
    /// is never null, so callers can test it with ToLower() and regexes.
    /// </summary>
    [XmlRoot("RESPONSE")]
    public class RESPONSE
    {
        public string CREATED;

        public string ALTERED;

        public string ERRORS;

        public string LINEERROR = "";

        [XmlIgnore]
        public bool IsSuccess;

        /// <summary>
        /// Turns Tally's counts into a result. Without errors, IsSuccess is set and LINEERROR
        /// becomes CS.CREATED or CS.ALTERED (empty when Tally created and altered nothing). With
        /// an error count or a line error, IsSuccess is cleared and LINEERROR becomes
        /// "ERRORS | " followed by Tally's line error, e.g. "ERRORS | Ledger 'X' does not exist!".
        /// </summary>
        public void SetMessage()
        {
            string TallyError = LINEERROR == null ? "" : LINEERROR.Trim();
            if (ToCount(ERRORS) == 0 && TallyError == "")
            {
                IsSuccess = true;
                if (ToCount(CREATED) > 0)
                    LINEERROR = CS.CREATED;
                else if (ToCount(ALTERED) > 0)
                    LINEERROR = CS.ALTERED;
                else
                    LINEERROR = "";
            }
            else
            {
                IsSuccess = false;
                LINEERROR = "ERRORS | " + TallyError;
            }
        }

        /// <summary>
        /// A missing or unreadable count is 0.
        /// </summary>
        private static int ToCount(string Count)
        {
            int value;
            return int.TryParse(Count == null ? "" : Count.Trim(), out value) ? value : 0;
        }
    }
}
