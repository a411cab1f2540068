/*
 * Wraps an asynchronous file download in a blocking call. Download builds a new cache and
 * downloader, forwards their progress and completion events to its own events, and then waits on a
 * static AutoResetEvent until the completion handler signals it. After that it detaches the
 * handlers, disposes the downloader and clears the cache. CancelDownload can be called from
 * another thread while Download is waiting.
 */
using FileDownloader;
using System;
using System.Threading;

namespace SQLWaysBA
{
    public class Downloader
    {
        /// <summary>
        /// The field is static, so every Downloader instance shares it, and one Set releases
        /// whichever Download call is waiting. AutoResetEvent resets itself after releasing a
        /// single waiter.
        /// </summary>
        static EventWaitHandle waitHandle = new AutoResetEvent(initialState: false);

        private IFileDownloader IFileDownloader { get; set; }
        private IDownloadCache IDownloadCache { get; set; }

        public event EventHandler <DownloadFileCompletedArgs> DownloadComplete;

        public event EventHandler<DownloadFileProgressChangedArgs> DownloadProgress;

        private bool IsCanceled { get; set; }

        public void Download(string uri, string localSource)
        {
            Logger.Log(string.Format("uri = {0}, localSource = {1}", uri, localSource));
            IsCanceled = false;
            IDownloadCache = new DownloadCache();
            IFileDownloader = new FileDownloader.FileDownloader(IDownloadCache);
            IFileDownloader.DownloadProgressChanged += OnDownloadProgress;
            IFileDownloader.DownloadFileCompleted += OnDownloadComplete;
            IFileDownloader.DownloadFileAsync(new Uri(uri), localSource);
            waitHandle.WaitOne();
            // Handlers are detached before Dispose so no late event reaches this instance; the
            // lock keeps CancelDownload from using the downloader while it is disposed.
            lock (this)
            {
                IFileDownloader.DownloadProgressChanged -= OnDownloadProgress;
                IFileDownloader.DownloadFileCompleted -= OnDownloadComplete;
                IFileDownloader.Dispose();
                IFileDownloader = null;
            }
            // The cache is cleared only after the downloader has been disposed and set to null.
            IDownloadCache.ClearCache();
        }

        /// <summary>
        /// Does nothing when no download is active, because the field is null both before the first
        /// Download and after teardown.
        /// </summary>
        public void CancelDownload()
        {
            lock (this)
            {
                if (IFileDownloader != null)
                {
                    Logger.Log("CancelDownload");
                    IFileDownloader.CancelDownloadAsync();
                }
            }
        }

        private void OnDownloadProgress(object sender, DownloadFileProgressChangedArgs args)
        {
            if(DownloadProgress != null)
            {
                DownloadProgress(sender, args);
            }
        }
        /// <summary>
        /// Subscribers to DownloadComplete run before Set, so they have finished before the blocked
        /// Download call resumes.
        /// </summary>
        private void OnDownloadComplete(object sender, DownloadFileCompletedArgs args)
        {
            Logger.Log("OnDownloadComplete waitHandle.Set();");
            if (DownloadComplete != null)
            {
                DownloadComplete(sender, args);
            }
            waitHandle.Set();
        }
    }
}
