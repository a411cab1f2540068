using System;
using System.IO;
using System.Net;
using System.Security;

namespace FileDownloader
{
    /// <summary>
    ///  Interface for a cache for downloaded files
    /// </summary>
    public interface IDownloadCache
    {
        /// <summary>
        /// invalidate the entry with the given Uri from cache
        /// </summary>
        void Invalidate(Uri uri);

        /// <summary>
        /// Add a reference to a file into the cache
        /// </summary>
        /// <param name="uri">Uri for the item in the download cache</param>
        /// <param name="path">Path to the file pointed to by the uri</param>
        /// <param name="headers">HTTP headers associated with the uri</param>
        void Add(Uri uri, string path, WebHeaderCollection headers);

        /// <summary>
        /// Get a raw entry for the cached item
        /// </summary>
        /// <param name="uri">Uri for the entry to return</param>
        /// <param name="headers">HTTP headers describing the uri to fetch</param>
        string Get(Uri uri, WebHeaderCollection headers);

        /// <summary>
        /// Clear the download cache
        /// </summary>
        void ClearCache();
    }
}
