using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace FileDownloader
{
    /// <summary>
    /// Keeps, per Uri, the path of a file already downloaded and the headers it came with.
    /// The files themselves belong to the caller: the cache never deletes them.
    /// </summary>
    public class DownloadCache : IDownloadCache
    {
        private class Entry
        {
            public string Path;
            public WebHeaderCollection Headers;
        }

        private readonly Dictionary<Uri, Entry> entries = new Dictionary<Uri, Entry>();

        public void Invalidate(Uri uri)
        {
            lock (entries)
                entries.Remove(uri);
        }

        public void Add(Uri uri, string path, WebHeaderCollection headers)
        {
            lock (entries)
                entries[uri] = new Entry { Path = path, Headers = headers };
        }

        /// <summary>
        /// Returns the cached path when the entry's headers still match the given ones, else null.
        /// </summary>
        public string Get(Uri uri, WebHeaderCollection headers)
        {
            lock (entries)
            {
                Entry entry;
                if (!entries.TryGetValue(uri, out entry))
                    return null;
                if (!File.Exists(entry.Path))
                {
                    entries.Remove(uri);
                    return null;
                }
                return SameVersion(entry.Headers, headers) ? entry.Path : null;
            }
        }

        public void ClearCache()
        {
            lock (entries)
                entries.Clear();
        }

        /// <summary>
        /// Same length and same validators, and at least one validator (ETag or Last-Modified) given.
        /// </summary>
        private static bool SameVersion(WebHeaderCollection cached, WebHeaderCollection fresh)
        {
            if (cached == null || fresh == null || cached["Content-Length"] != fresh["Content-Length"])
                return false;
            bool validated = false;
            foreach (var name in new[] { "ETag", "Last-Modified" })
            {
                if (cached[name] != fresh[name])
                    return false;
                validated |= cached[name] != null;
            }
            return validated;
        }
    }
}
