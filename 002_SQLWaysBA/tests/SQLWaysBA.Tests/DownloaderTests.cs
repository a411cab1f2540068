/*
 * Checks that the root view model's downloader fetches a file over HTTP, reports completion and
 * byte progress, and moves the progress page to 100. A local HttpListener answers one request on a
 * background task with 300000 seeded random bytes. The asserts run straight after Download and
 * rely on it returning only after DownloadComplete has fired.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FileDownloader;
using Xunit;

namespace SQLWaysBA.Tests
{
    /// <summary>
    /// This test shares Ba's static engine and root view model with the other BA tests, so they sit
    /// in one xUnit collection and never run in parallel.
    /// </summary>
    [Collection("BA")]
    public class DownloaderTests
    {
        [Fact]
        public void DownloadReturnsWithTheFileAndItsProgressReachesTheProgressPage()
        {
            // Port 0 makes the system choose a free port, which is read and then released for
            // HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var data = new byte[300000];
            new System.Random(3).NextBytes(data);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task.Run(() =>
                {
                    var context = listener.GetContext();
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                });
                string path = Path.Combine(Directory.CreateTempSubdirectory("ba").FullName, "payload.msi");
                var downloader = Ba.Root.FileDownloader;
                CompletedState? state = null;
                long received = 0;
                // These handlers stay attached to the shared downloader for the rest of the run.
                downloader.DownloadComplete += (s, e) => state = e.State;
                downloader.DownloadProgress += (s, e) => received = e.BytesReceived;

                downloader.Download(prefix + "payload.msi", path);

                Assert.Equal(CompletedState.Succeeded, state);
                Assert.Equal(data, File.ReadAllBytes(path));
                Assert.Equal(data.Length, received);
                // The root view model wired DownloadProgress to the progress page in its
                // constructor, so this download alone brings the page to 100.
                Assert.Equal(100, Ba.Root.ProgressViewModel.Progress);
            }
        }
    }
}
