/*
 * Runs one download on a pool thread: it creates the request, takes the response, then feeds
 * either a cached file (when the cache accepts the fresh headers) or the response stream into the
 * destination through a StreamCopyWorker. The fields request, worker and canceled are shared
 * between that thread and CancelDownloadAsync under the sync lock; Download stores request and
 * worker only when no cancel has been seen, and OnCompleted clears them. The result reaches
 * DownloadFileCompleted either from the copier's Completed handler or from Download itself on an
 * early cancel, a cache hit on the destination path, or an exception. A failed or canceled copy
 * deletes the destination, and only a successful one is added to the cache.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace FileDownloader
{
    /// <summary>
    /// Downloads one file at a time on a pool thread. When the cache holds the Uri with the same
    /// headers as the fresh response, the cached file is copied instead of reading the body.
    /// A download that does not succeed leaves no partial file at the destination.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        /// <summary>
        /// May be null; every use checks for that.
        /// </summary>
        private readonly IDownloadCache downloadCache;
        /// <summary>
        /// Guards canceled, request and worker, which CancelDownloadAsync and the download thread
        /// both touch.
        /// </summary>
        private readonly object sync = new object();
        private WebRequest request;
        private IStreamCopyWorker worker;
        private bool canceled;

        public event EventHandler<DownloadFileProgressChangedArgs> DownloadProgressChanged;

        public event EventHandler<DownloadFileCompletedArgs> DownloadFileCompleted;

        public FileDownloader(IDownloadCache downloadCache)
        {
            this.downloadCache = downloadCache;
        }

        public void DownloadFileAsync(Uri fileSource, string destinationPath)
        {
            // Clears a cancel left from an earlier download; a cancel issued after this line but
            // before the pool thread starts is still seen by Download's first check.
            lock (sync)
                canceled = false;
            ThreadPool.QueueUserWorkItem(state => Download(fileSource, destinationPath));
        }

        /// <summary>
        /// The flag is set under the same lock as Download's check-and-store steps, so a cancel
        /// either is seen there or finds the request or worker to stop.
        /// </summary>
        public void CancelDownloadAsync()
        {
            lock (sync)
            {
                canceled = true;
                if (worker != null)
                    worker.Cancel();
                // Breaks off a pending GetResponse or a read the server leaves hanging.
                if (request != null)
                    request.Abort();
            }
        }

        public void Dispose()
        {
            // Dispose only cancels a running download; the event subscriptions stay as they are.
            CancelDownloadAsync();
        }

        private void Download(Uri uri, string path)
        {
            WebResponse response = null;
            Stream source = null;
            Stream destination = null;
            try
            {
                var webRequest = WebRequest.Create(uri);
                bool stop;
                // Checking the flag and storing the request in one locked step leaves no gap where
                // a cancel could miss the request.
                lock (sync)
                {
                    stop = canceled;
                    if (!stop)
                        request = webRequest;
                }
                if (stop)
                {
                    OnCompleted(CompletedState.Canceled, null);
                    return;
                }
                // Blocks until the server answers; an Abort from CancelDownloadAsync makes this
                // throw, and the catch below reports it as Canceled because the flag is set.
                response = webRequest.GetResponse();
                var headers = response.Headers;
                var size = response.ContentLength;
                // The cache compares its stored headers with this response's headers; a null
                // result means the body is read from the network.
                var cached = downloadCache != null ? downloadCache.Get(uri, headers) : null;
                if (cached != null)
                {
                    // On a hit the response body is not needed, so the connection is released at
                    // once.
                    response.Close();
                    // If the cached file is the destination, File.Create below would truncate the
                    // very file being read, so success is reported without copying; full paths are
                    // compared case-insensitively.
                    if (string.Equals(Path.GetFullPath(cached), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                    {
                        OnCompleted(CompletedState.Succeeded, null);
                        return;
                    }
                    source = File.OpenRead(cached);
                    // The file's real length replaces the response's ContentLength for progress.
                    size = source.Length;
                }
                else
                {
                    source = response.GetResponseStream();
                }
                // File.Create truncates any existing file; from here on a failure must delete the
                // destination.
                destination = File.Create(path);

                var copier = new StreamCopyWorker();
                copier.ProgressChanged += (sender, e) => OnProgress(e.BytesCopied, e.SizeInBytes);
                // Runs on the copier's pool thread; the copier leaves the streams open, so they
                // are closed here before the file is deleted or cached and the result is reported.
                copier.Completed += (sender, e) =>
                {
                    Close(source, destination, response);
                    if (e.State != CompletedState.Succeeded)
                        File.Delete(path);
                    else if (downloadCache != null)
                        downloadCache.Add(uri, path, headers);
                    OnCompleted(e.State, e.Error);
                };
                // A cancel that arrived after the first check found no worker to stop; this second
                // check catches it before the copy starts.
                lock (sync)
                {
                    stop = canceled;
                    if (!stop)
                        worker = copier;
                }
                if (stop)
                {
                    Close(source, destination, response);
                    File.Delete(path);
                    OnCompleted(CompletedState.Canceled, null);
                    return;
                }
                // Returns at once; the outcome comes through the Completed handler above.
                copier.CopyAsync(source, destination, size);
            }
            catch (Exception ex)
            {
                // A non-null destination means File.Create succeeded, so the partial file is
                // removed; if File.Create itself threw, an existing file at the path is left
                // alone.
                Close(source, destination, response);
                if (destination != null)
                    File.Delete(path);
                bool wasCanceled;
                lock (sync)
                    wasCanceled = canceled;
                // An exception after a cancel, such as the one Abort causes, counts as Canceled
                // and carries no error.
                OnCompleted(wasCanceled ? CompletedState.Canceled : CompletedState.Failed, wasCanceled ? null : ex);
            }
        }

        private static void Close(Stream source, Stream destination, WebResponse response)
        {
            if (destination != null)
                destination.Dispose();
            if (source != null)
                source.Dispose();
            if (response != null)
                response.Close();
        }

        private void OnProgress(Int64 bytesReceived, Int64 totalBytesToReceive)
        {
            // The handler is read into a local so an unsubscribe between the check and the call
            // cannot leave it null.
            var handler = DownloadProgressChanged;
            if (handler != null)
                handler(this, new DownloadFileProgressChangedArgs(bytesReceived, totalBytesToReceive));
        }

        private void OnCompleted(CompletedState state, Exception error)
        {
            // Cleared before the event is raised, so a later cancel does not act on the finished
            // download's request or worker.
            lock (sync)
            {
                request = null;
                worker = null;
            }
            var handler = DownloadFileCompleted;
            if (handler != null)
                handler(this, new DownloadFileCompletedArgs(state, error));
        }
    }
}
