using System;

namespace FileDownloader
{
    /// <summary>
    /// Downloads a file asynchronously; the result arrives through DownloadFileCompleted.
    /// </summary>
    public interface IFileDownloader : IDisposable
    {
        event EventHandler<DownloadFileProgressChangedArgs> DownloadProgressChanged;

        event EventHandler<DownloadFileCompletedArgs> DownloadFileCompleted;

        /// <summary>
        /// Returns at once; the download runs on another thread.
        /// </summary>
        void DownloadFileAsync(Uri fileSource, string destinationPath);

        void CancelDownloadAsync();
    }
}
