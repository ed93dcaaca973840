// Stand-in for the CefSharp library (Chromium embedded in WinForms), used by DALTATRA's build, tests
// and local runs; not the real browser. No page is rendered: the browser control only shows the
// address it was given. It keeps the download flow of the real library: Download(url, name) asks
// the DownloadHandler where to save (OnBeforeDownload), then saves the file and reports it through
// OnDownloadUpdated, as CefSharp does when the page starts a download.
using System;
using System.IO;
using System.Net;

namespace CefSharp
{
    public interface IBrowser
    {
    }

    public interface IWebBrowser
    {
        string Address { get; }

        IDownloadHandler DownloadHandler { get; set; }
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }

        /// <summary>
        /// Goes on with the download into downloadPath. The stand-in shows no dialog.
        /// </summary>
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback : IDisposable
    {
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }

        public string FullPath { get; set; }

        public bool IsComplete { get; set; }
    }

    internal class Browser : IBrowser
    {
    }

    internal class BeforeDownloadCallback : IBeforeDownloadCallback
    {
        public bool IsDisposed { get; private set; }

        public string DownloadPath { get; private set; }

        public void Continue(string downloadPath, bool showDialog)
        {
            DownloadPath = downloadPath;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    internal class DownloadItemCallback : IDownloadItemCallback
    {
        public void Dispose()
        {
        }
    }
}

namespace CefSharp.WinForms
{
    using System.Windows.Forms;

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly Label lblAddress;
        private readonly IBrowser browser = new Browser();

        public ChromiumWebBrowser(string address)
        {
            lblAddress = new Label();
            lblAddress.Dock = DockStyle.Fill;
            lblAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(lblAddress);
            Load(address);
        }

        public string Address { get; private set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public void Load(string url)
        {
            Address = url;
            lblAddress.Text = url;
        }

        /// <summary>
        /// Downloads url as the page would: OnBeforeDownload decides the target (no Continue means
        /// the download is dropped), then the file is saved and OnDownloadUpdated is told of the
        /// start and of the end (IsComplete when saved). Returns the item.
        /// </summary>
        public DownloadItem Download(string url, string suggestedName)
        {
            DownloadItem item = new DownloadItem() { SuggestedFileName = suggestedName };
            if (DownloadHandler == null)
                return item;

            BeforeDownloadCallback before = new BeforeDownloadCallback();
            DownloadHandler.OnBeforeDownload(this, browser, item, before);
            if (string.IsNullOrEmpty(before.DownloadPath))
                return item;

            // The handler builds Windows paths; they are read with this system's separator.
            item.FullPath = before.DownloadPath.Replace('\\', Path.DirectorySeparatorChar);
            DownloadItemCallback callback = new DownloadItemCallback();
            DownloadHandler.OnDownloadUpdated(this, browser, item, callback);
            try
            {
                byte[] data;
                using (WebClient client = new WebClient())
                    data = client.DownloadData(url);
                string folder = Path.GetDirectoryName(item.FullPath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                File.WriteAllBytes(item.FullPath, data);
                item.IsComplete = true;
            }
            catch { } // a failed download is left not complete
            DownloadHandler.OnDownloadUpdated(this, browser, item, callback);
            callback.Dispose();
            return item;
        }
    }
}
