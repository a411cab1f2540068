/*
 * Exercises FileDownloader.FileDownloader with an IDownloadCache against a local HTTP server. The
 * tests cover a plain download with progress, a second download served by DownloadCache until
 * Invalidate, and the end states for a 404 and for a cancel during the transfer. xUnit makes one
 * instance per test, so the listener, temp folder and answer counter are per test, and Dispose
 * closes the listener and deletes the folder. The Download helper turns the asynchronous API into
 * a blocking call by waiting on an event set from DownloadFileCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FileDownloader;
using Xunit;

namespace SQLWaysBA.Tests
{
    /// <summary>
    /// Runs the downloader against an HttpListener on 127.0.0.1. The first answer carries the
    /// data; later answers keep the same headers but send zeros, so a file holding the data
    /// after the first download came from the cache. "/slow" trickles, "/missing" is a 404.
    /// </summary>
    public class FileDownloaderTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dir = Directory.CreateTempSubdirectory("fd").FullName;
        private readonly byte[] data = new byte[40000];
        private readonly string prefix;
        /// <summary>
        /// Counts the answers that carry a body, across the listener's threads; /missing returns
        /// before it is counted.
        /// </summary>
        private int answers;

        public FileDownloaderTests()
        {
            new Random(7).NextBytes(data);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // This is the accept loop; each request is answered on its own task, so a slow answer
            // does not hold up the next one.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    _ = Task.Run(() => Answer(context));
                }
            });
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                if (context.Request.Url.AbsolutePath == "/missing")
                {
                    response.StatusCode = 404;
                    return;
                }
                // Interlocked keeps the count exact when answers overlap; only answer number 1
                // sends the real bytes.
                var body = Interlocked.Increment(ref answers) == 1 ? data : new byte[data.Length];
                bool slow = context.Request.Url.AbsolutePath == "/slow";
                response.ContentLength64 = body.Length;
                response.AddHeader("ETag", "\"v1\"");
                // The body goes out in 2000-byte chunks, 20 of them for 40000 bytes, so the client
                // sees several progress events. On /slow the 100 ms pause per chunk stretches the
                // answer to about 2 s, long enough to cancel during it.
                for (int i = 0; i < body.Length; i += 2000)
                {
                    response.OutputStream.Write(body, i, Math.Min(2000, body.Length - i));
                    if (slow)
                        Thread.Sleep(100);
                }
            }
            catch (Exception) { } // the client went away
            finally { try { response.Close(); } catch (Exception) { } }
        }

        /// <summary>
        /// Starts one download with a new FileDownloader over the given cache and blocks until
        /// DownloadFileCompleted fires, failing after 20 s. Every progress event must report the
        /// full length taken from Content-Length. With cancel set, the first progress event asks
        /// for cancellation.
        /// </summary>
        private DownloadFileCompletedArgs Download(IDownloadCache cache, string path, string file, List<long> progress = null, bool cancel = false)
        {
            var done = new ManualResetEventSlim();
            DownloadFileCompletedArgs result = null;
            var downloader = new FileDownloader.FileDownloader(cache);
            downloader.DownloadProgressChanged += (s, e) =>
            {
                progress?.Add(e.BytesReceived);
                Assert.Equal(data.Length, e.TotalBytesToReceive);
                if (cancel)
                    downloader.CancelDownloadAsync();
            };
            downloader.DownloadFileCompleted += (s, e) => { result = e; done.Set(); };
            downloader.DownloadFileAsync(new Uri(prefix + path), Path.Combine(dir, file));
            Assert.True(done.Wait(20000));
            downloader.Dispose();
            return result;
        }

        [Fact]
        public void DownloadWritesTheBytesWithProgress()
        {
            var progress = new List<long>();
            Assert.Equal(CompletedState.Succeeded, Download(new DownloadCache(), "file", "a.bin", progress).State);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "a.bin")));
            // There must be more than one progress event, and the last one must equal the whole
            // 40000 bytes.
            Assert.True(progress.Count > 1);
            Assert.Equal(data.Length, progress[progress.Count - 1]);
        }

        [Fact]
        public void SecondDownloadComesFromTheCacheUntilInvalidated()
        {
            var cache = new DownloadCache();
            // The a.bin download fills the cache. b.bin then holds the real data although the
            // server now sends zeros, so the cache supplied it. After Invalidate, c.bin gets the
            // zeros. Three answers in all show that each download reached the server.
            Download(cache, "file", "a.bin");
            Assert.Equal(CompletedState.Succeeded, Download(cache, "file", "b.bin").State);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "b.bin")));
            cache.Invalidate(new Uri(prefix + "file"));
            Download(cache, "file", "c.bin");
            Assert.Equal(new byte[data.Length], File.ReadAllBytes(Path.Combine(dir, "c.bin")));
            Assert.Equal(3, answers);
        }

        /// <summary>
        /// Cancel is requested in both cases. The 404 still ends Failed, carrying a WebException,
        /// and the slow answer ends Canceled. In both cases no file is left at the target path.
        /// </summary>
        [Theory]
        [InlineData("missing", CompletedState.Failed)]
        [InlineData("slow", CompletedState.Canceled)]
        public void FailureAndCancelEndWithTheirState(string path, CompletedState expected)
        {
            var progress = new List<long>();
            var result = Download(new DownloadCache(), path, "x.bin", progress, cancel: true);
            Assert.Equal(expected, result.State);
            Assert.False(File.Exists(Path.Combine(dir, "x.bin")));
            if (expected == CompletedState.Failed)
                Assert.IsAssignableFrom<WebException>(result.Error);
            else
                Assert.True(progress[progress.Count - 1] < data.Length);
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(dir, true);
        }
    }
}
