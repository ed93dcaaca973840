/*
 * Starts the desktop application and supplies a CefSharp download handler. Main hooks process-wide
 * and UI-thread exception handlers that log through FileWriteD, checks that required files exist
 * beside the executable, then shows a loading form and runs the message loop on the login form.
 * MyDownLoadFile sends each browser download toward the user's Downloads folder while still
 * letting the user choose the location.
 */
using TU = DALTATRA.AppHelper;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Web.UI;
using System.Windows.Forms;
using Utility;
using Newtonsoft.Json.Linq;
using System.Security;
using System.Web.Security;
using DALTATRA;
namespace DALTATRA
{
    public class MyDownLoadFile : IDownloadHandler
    {
        /// <summary>
        /// A callback CefSharp has already disposed is skipped; otherwise the using block disposes
        /// it after Continue. For a suggested name of report.pdf the proposed path is the profile
        /// folder plus \Downloads\report.pdf, and showDialog: true lets the user change it.
        /// </summary>
        public void OnBeforeDownload(IWebBrowser Webbrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    string path = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads\" + downloadItem.SuggestedFileName;
                    callback.Continue(path, showDialog: true);
                }
            }
        }

        /// <summary>
        /// Progress updates are ignored and the callback is never invoked.
        /// </summary>
        public void OnDownloadUpdated(IWebBrowser Webbrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
        }
        /// <summary>
        /// Returns false without reading the item.
        /// </summary>
        public bool OnDownloadUpdated(DownloadItem downloadItem)
        {

            return false;
        }
    }
    internal static class Program
    {
        public static string CurrentVersion = "1.1.2.0";
        public static MDIMain objMDIFrmBase;
        public static FrmLogin objFrmLogin;
        [STAThread]
        static void Main(string[] args)
        {

            try
            {

                // Both handlers are attached before any form exists, so failures during startup
                // are also logged.
                AppDomain currentDomain = default(AppDomain);
                currentDomain = AppDomain.CurrentDomain;

                // Handler for unhandled exceptions.
                currentDomain.UnhandledException += GlobalUnhandledExceptionHandler;

                // Handler for exceptions in threads behind forms.
                Application.ThreadException += GlobalThreadExceptionHandler;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // When files are missing the method returns before any form is created, ending the
                // process.
                if (!CheckAllFiles())
                    return;

                objFrmLogin = new FrmLogin();
                // Convert.ToBoolean accepts "true" or "false" in any case; text such as "yes"
                // throws FormatException, which the catch below logs, and the login form never
                // runs.
                if (args.Length > 0 && args[0] != null)
                {
                    objFrmLogin.IsCheckVersionUpdate = Convert.ToBoolean(args[0]);
                }
                
                // The loading form is stored on the login form and shown before Application.Run,
                // so it is visible while the login form loads.
                objFrmLogin.objFrmLoadingApplication = new FrmLoadingApplication();
                objFrmLogin.objFrmLoadingApplication.Show();

                Application.Run(objFrmLogin);
            }
            catch (Exception ex)
            {
                FileWriteD.Error("Main.Catch", true, true, ex.Message, ex.Message, ex.Source, ex.StackTrace);
            }
            finally
            {
            }
        }
        private static bool CheckAllFiles()
        {
            List<string> lstFiles = new List<string>();
            string appPath = TU.GetExecutablePath();

            lstFiles.Add(appPath + "\\ZALDENO.dll");
            lstFiles.Add(appPath + "\\Newtonsoft.Json.dll");
            lstFiles.Add(appPath + "\\Utility.dll");
            lstFiles.Add(appPath + @"\Images\loading.jpg");

            string strFilePaths = "";
            foreach (string strFilePath in lstFiles)
            {
                // Each missing path is appended as ->"path" followed by two newlines, giving one
                // block per file in the message box.
                if (!File.Exists(strFilePath)) strFilePaths += "->\"" + strFilePath + "\"\n\n";
            }

            if (!string.IsNullOrEmpty(strFilePaths))
            {
                MessageBox.Show("One or More File(s) Are Missing. Contact Your Sercvice Provider.\n\nMissing File(s) : " + strFilePaths, "File Missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // An absent SysConfig.xml is created with an empty sysconfig root; an existing file is
            // left untouched.
            if (!File.Exists(appPath + "\\SysConfig.xml"))
            {
                System.Xml.XmlDocument xmlSettings = new System.Xml.XmlDocument();
                xmlSettings.LoadXml("<sysconfig></sysconfig>");
                xmlSettings.Save(appPath + "\\SysConfig.xml");
            }

            return true;
        }
        // Handle UnhandledExceptions
        private static void GlobalUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = default(Exception);
                // If the thrown object is not an Exception the cast fails, and the empty catch
                // swallows that too.
                ex = (Exception)e.ExceptionObject;
                FileWriteD.Error("Unhandled Exception Handler", true, true, ex.Message, ex.Message, ex.Source, ex.StackTrace);
            }
            catch 
            {
            }
        }
        // Handle Thread Exceptions
        private static void GlobalThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            
            try
            {
                Exception ex = default(Exception);
                ex = e.Exception;
                // Message, source and stack trace are separated by blank lines; any failure while
                // showing or logging is swallowed so the handler itself raises nothing.
                MessageBox.Show($"{ex.Message}" +"\r\n" + 
                    $"\r\n" + $"{ex.Source}" + "\r\n" + $"\r\n" + $"{ex.StackTrace}");
                FileWriteD.Error("Thread Exception Handler", true, true, ex.Message, ex.Message, ex.Source, ex.StackTrace);
            }
            catch
            {
            }
        }
    }
}
