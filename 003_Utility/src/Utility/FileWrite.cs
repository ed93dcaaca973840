/*
 * Appends error and log entries to text files. Each entry is framed by separator lines holding an
 * India Standard Time timestamp, then the title and details. WriteFile renames a file that has
 * grown past about 1 MB before appending, so later entries start a new file under the same name.
 * CreateFolder makes sure the target directory exists.
 */
using System;
using System.IO;

namespace Utility
{
    internal class FileWrite
    {
        private static string NewLine = Environment.NewLine;
        private static string Saperator = NewLine + "----------------------------------------------------------------------------" + NewLine;

        public static void Error(string FilePath, string Title, string exMessage, string exSource, string exStackTrace)
        {
            // The "hh ... tt" pattern gives a 12-hour clock with an AM/PM marker.
            WriteFile(FilePath, NewLine + Saperator + IndianDateTime.Now.ToString("dd-MM-yyyy hh:mm:ss tt")
                + Saperator + "Title: " + Title + NewLine + exMessage + NewLine + exSource + NewLine + exStackTrace + NewLine + NewLine);
        }
        public static void Log(string FilePath, string Title, string LogData)
        {
            WriteFile(FilePath, NewLine + Saperator + IndianDateTime.Now.ToString("dd-MM-yyyy hh:mm:ss tt")
                + Saperator + "Title: " + Title + NewLine + "Data:" + LogData + NewLine + NewLine);
        }
        /// <summary>
        /// Returns true when the folder already exists or was created, and false only if creation
        /// threw.
        /// </summary>
        public static bool CreateFolder(string FolderPath)
        {
            if (!Directory.Exists(FolderPath))
            {
                try
                {
                    Directory.CreateDirectory(FolderPath);
                }
                catch { return false; }
                return true;
            }
            else
                return true;
        }
        public static bool WriteFile(string FilePath, string FileData)
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    var fi = new FileInfo(FilePath);
                    // With integer division, the rename happens from 1,049,600 bytes upward
                    // (1,049,600 / 1024 = 1025). "Error.txt" at minute 7 becomes "Error_7$.txt".
                    // If that name is already taken, MoveTo throws, the exception is swallowed and
                    // appending goes on to the large file.
                    if ((fi.Length / 1024) > 1024)
                        fi.MoveTo(FilePath.Replace(".txt", "_" + IndianDateTime.Now.Minute + "$.txt"));
                }
            }
            catch { }
            try
            {
                // AppendAllText creates the file if it is missing, for example right after a
                // rename.
                File.AppendAllText(FilePath, FileData);
            }
            catch { return false; }
            return true;
        }
    }
}
