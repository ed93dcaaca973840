/*
 * Decides developer mode: a preset IsDevelopeMode value wins, otherwise the mode is on when
 * Developer.txt sits beside the running assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;


namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Null means unset; any value overrides the file check.
        /// </summary>
        public static Boolean? IsDevelopeMode;
        public static Boolean CheckDevelopeMode()
        {
            if (!IsDevelopeMode.HasValue)
            {
                // The result is not stored, so each call repeats the file check while the field
                // stays null.
                string DevelopePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Developer.txt";
                return File.Exists(DevelopePath);
            }
            else
                return IsDevelopeMode.Value;
        }




    }
}
