/*
 * Builds a log or error file path under the application base directory, then hands the formatted
 * entry to FileWrite. The path is the ErroFiles or LogFiles subfolder plus the file name. An
 * optional India Standard Time date ("dd-MM-yyyy") and an optional hour ("hh tt", such as "03 PM")
 * can follow, then ".txt". Adding the hour gives one file per hour.
 */
using System;

namespace Utility
{
    public static class FileWriteD
    {
        /// <summary>
        /// Always adds both date and hour, so each hour's errors go to their own file.
        /// </summary>
        public static void Error(string FileName, string Title, Exception ex)
        {
            string FilePath = GetFilePath(eFileType.Error, FileName, true, true);
            FileWrite.Error(FilePath, Title, ex.Message, ex.Source, ex.StackTrace);
        }
        public static void Error(string FileName, bool AddDate, bool AddHour, string Title, string exMessage, string exSource, string exStackTrace)
        {
            string FilePath = GetFilePath(eFileType.Error, FileName, AddDate, AddHour);
            FileWrite.Error(FilePath, Title, exMessage, exSource, exStackTrace);
        }
        public static void Log(string FileName, bool AddDate, bool AddHour, string Title, string LogData)
        {
            string FilePath = GetFilePath(eFileType.Log, FileName, AddDate, AddHour);
            FileWrite.Log(FilePath, Title, LogData);
        }

        /// <summary>
        /// Without date or hour, every call writes to the same file.
        /// </summary>
        internal static string GetFilePath(eFileType FileType, string FileName)
        {
            return GetFilePath(FileType, FileName, false, false);
        }

        internal static string GetFilePath(eFileType FileType, string FileName, bool AddDate, bool AddHour)
        {
            string FilePath = AppDomain.CurrentDomain.BaseDirectory;
            if (FileType == eFileType.Error)
                FilePath += "\\ErroFiles";
            else if (FileType == eFileType.Log)
                FilePath += "\\LogFiles";
            // Runs before the name is appended, so the subfolder exists before FileWrite appends;
            // its result is not checked.
            FileWrite.CreateFolder(FilePath);
            FilePath = FilePath + "\\" + FileName;
            if (AddDate)
                FilePath += " " + IndianDateTime.Today.ToString("dd-MM-yyyy");
            if (AddHour)
                FilePath += " " + IndianDateTime.Now.ToString("hh tt");
            // Example: FileName "App" with both flags gives "<base>\LogFiles\App dd-MM-yyyy hh
            // tt.txt".
            return FilePath + ".txt";
        }
    }

    /// <summary>
    /// Null adds no subfolder, so its files go straight into the base folder.
    /// </summary>
    internal enum eFileType
    {
        Null = 0,
        Error = 1,
        Log = 2,
    }
}
