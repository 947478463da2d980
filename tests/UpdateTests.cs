/*
 * Exercises AutoUpdate end to end against a local HTTP server and the temporary update folder
 * named by ChatS.PathUpdate. The download test serves one random file and checks that it is saved
 * under the URL's file name, with the total size reported in progress. It then checks that a
 * second request for the same file completes straight away. The apply test checks that a good
 * archive is extracted in place and that a corrupt one reports an error.
 */
namespace SolraRix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Xunit;

    public class UpdateTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own AutoUpdate and its
        /// own random update folder.
        /// </summary>
        private readonly AutoUpdate autoUpdate = new AutoUpdate();

        public UpdateTests()
        {
            ChatS.PathUpdate = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void DownloadsServedFileThenCompletesAtOnceWhenPresent()
        {
            // Binding port 0 lets the OS choose a free port, and the probe is stopped so the
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            byte[] served = new byte[3000];
            new Random(1).NextBytes(served);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Only one context is accepted, so the server answers a single request.
            listener.BeginGetContext(result =>
            {
                HttpListenerResponse response = listener.EndGetContext(result).Response;
                response.ContentLength64 = served.Length;
                response.OutputStream.Write(served, 0, served.Length);
                response.Close();
            }, null);
            string url = $"http://127.0.0.1:{port}/SolraRixv2.0.zip";
            List<string> totals = new List<string>();
            ManualResetEvent completed = new ManualResetEvent(false);

            autoUpdate.PerformDownloadUpdate(url, (progress, downloaded, total, speed) => totals.Add(total), (sender, e) => completed.Set());

            Assert.True(completed.WaitOne(TimeSpan.FromSeconds(30)));
            listener.Stop();
            Assert.Equal(served, File.ReadAllBytes(Path.Combine(ChatS.PathUpdate, "SolraRixv2.0.zip")));
            // 3000 / 1024 = 2.9297…, which formats with "N2" as "2.93 KB" in the current culture.
            Assert.Contains((3000 / 1024.0).ToString("N2") + " KB", totals);
            object second = null;
            // The listener is already stopped, and second is checked as soon as the call returns,
            // so this call must complete from the saved file.
            autoUpdate.PerformDownloadUpdate(url, null, (sender, e) => second = e);
            Assert.IsType<DownloadCompleteArgs<string>>(second);
            autoUpdate.CancelDownloadUpdate();
        }

        [Fact]
        public void ApplyUpdateExtractsZipOrReportsWhyNot()
        {
            string zip = Path.Combine(ChatS.PathUpdate, "SolraRixv2.0.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("lib/a.txt").Open()))
            {
                writer.Write("new");
            }
            List<string> reports = new List<string>();

            autoUpdate.ApplyUpdate("2.0", (error, message) => reports.Add(error + " " + message));
            File.WriteAllText(Path.Combine(ChatS.PathUpdate, "SolraRixv3.0.zip"), "not a zip");
            // The "not a zip" content makes extraction fail, and this report records only the
            // error flag.
            autoUpdate.ApplyUpdate("3.0", (error, message) => reports.Add(error.ToString()));

            Assert.Equal("new", File.ReadAllText(Path.Combine(ChatS.PathUpdate, "lib", "a.txt")));
            Assert.Equal(new[] { "False Extraction complete.", "True" }, reports);
        }
    }
}
