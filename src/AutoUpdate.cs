/*
 * Downloads an update archive into the update folder, unpacks it there, and starts a separate
 * updater process. PerformDownloadUpdate reports completion at once if the file already exists.
 * Otherwise it starts a thread that begins an asynchronous WebClient download, and that download's
 * progress and completion events reach two static callbacks through private handlers. Those
 * callbacks are shared by every instance and replaced on each call. The WebClient field lives from
 * the start of a download until the completion handler disposes it. ApplyUpdate extracts a
 * matching zip, and PerformUpdate launches the updater with the main executable, the archive and
 * the root folder.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace SolraRix
{
    public class AutoUpdate
    {
        /// <summary>
        /// Static, so the callbacks from the latest call apply to every instance, including a
        /// download that is still running.
        /// </summary>
        static DownloadProgressFunc downloadProgressFunc;
        static DownloadCompleteFunc downloadCompleteFunc;
        private WebClient webClient;
        public void PerformDownloadUpdate(string url, DownloadProgressFunc downloadProgress = null, DownloadCompleteFunc downloadComplete = null)
        {
            string sep = "\\";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                sep = "/";
            }
            // Only the URL's path supplies the file name, so a query string is dropped: a path
            // ending in /SolraRixv2.zip with ?t=1 appended saves as SolraRixv2.zip.
            string savePath = ChatS.PathUpdate + sep + Path.GetFileName(new Uri(url).LocalPath);
            if (File.Exists(savePath))
            {

                if (downloadComplete != null)
                {
                    downloadCompleteFunc = downloadComplete;
                }
                else
                {
                    downloadCompleteFunc = DownloadComplete;
                }
                // An existing file counts as already downloaded. The completion callback runs
                // synchronously on the caller's thread with a null sender and arguments wrapping
                // null, and the progress callback is left unchanged.
                downloadCompleteFunc(null, new DownloadCompleteArgs<string>(null));
            }
            else
            {
                // The thread only wires up the events and starts the download. DownloadFileAsync
                // returns at once, so the events fire after this thread has finished its work.
                Thread thread = new Thread(() =>
                {
                    webClient = new WebClient();

                    Stopwatch stopwatch = new Stopwatch();

                    webClient.DownloadProgressChanged += (sender, e) =>
                    {
                        Console.WriteLine($"Downloaded: {e.BytesReceived} bytes / {e.TotalBytesToReceive} bytes");

                        string downloadedFormatted = FormatFileSize(e.BytesReceived);
                        string totalFormatted = FormatFileSize(e.TotalBytesToReceive);
                        // This is the average speed since the stopwatch started, not the current
                        // rate: 3 MB received after 2 s gives 1.5 MB/s.
                        double speed = e.BytesReceived / stopwatch.Elapsed.TotalSeconds;
                        string speedFormatted = FormatFileSize(speed) + "/s";
                        WebClient_DownloadProgressChanged(e.ProgressPercentage, downloadedFormatted, totalFormatted, speedFormatted);
                    };
                    stopwatch.Start();
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        if (e.Error != null)
                        {
                            System.Windows.Forms.MessageBox.Show("Download Update Error: " + e.Error.Message);
                            // Removing the partial file stops the existence check above from
                            // treating it as a finished download on the next call.
                            if (File.Exists(savePath))
                            {
                                File.Delete(savePath);
                            }
                        }
                        WebClient_DownloadFileCompleted(sender, e);
                    };

                    // The callbacks are assigned before DownloadFileAsync starts, so no event
                    // reaches an unset callback.
                    if (downloadProgress != null)
                    {
                        downloadProgressFunc = downloadProgress;
                    }
                    else
                    {
                        downloadProgressFunc = DownloadProgress;
                    }
                    if (downloadComplete != null)
                    {
                        downloadCompleteFunc = downloadComplete;
                    }
                    else
                    {
                        downloadCompleteFunc = DownloadComplete;
                    }

                    try
                    {
                        webClient.DownloadFileAsync(new Uri(url), savePath);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Error: " + ex.Message);
                    }
                });
                thread.Start();
            }
        }
        /// <summary>
        /// Has an effect only between the client's creation and the completion handler, which sets
        /// the field back to null.
        /// </summary>
        public void CancelDownloadUpdate()
        {
            webClient?.CancelAsync();
        }
        /// <summary>
        /// Uses binary units with two decimals in the current culture: 1536 gives "1.50 KB" and
        /// 3145728 gives "3.00 MB". Values under 1024 print unformatted, so an unknown total of -1
        /// prints as "-1 B".
        /// </summary>
        private static string FormatFileSize(double bytes)
        {
            if (bytes < 1024)
            {
                return $"{bytes} B";
            }
            else if (bytes < 1024 * 1024)
            {
                double kilobytes = bytes / 1024;
                return $"{kilobytes:N2} KB";
            }
            else
            {
                double megabytes = bytes / (1024 * 1024);
                return $"{megabytes:N2} MB";
            }
        }
        public void ApplyUpdate(string obsalinVersion, Action<bool, string> onSuccess)
        {
            string fileUpdate = "SolraRixv" + obsalinVersion + ".zip";
            // The pattern has wildcards on both sides, so any file whose name contains the archive
            // name matches. Only the first result is used.
            string[] foundFile = SearchFilesByPartialName(ChatS.PathUpdate, fileUpdate);
            if (foundFile.Length > 0)
            {
                try
                {
                    string folder = ChatS.PathUpdate;
                    using (ZipArchive archive = ZipFile.OpenRead(foundFile[0]))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            // Entry paths are combined with the update folder, and each parent
                            // directory is created before anything is written into it.
                            string target = Path.Combine(folder, entry.FullName);
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            // An empty Name marks a directory entry, which needs only the
                            // directory created above.
                            if (entry.Name != "")
                            {
                                entry.ExtractToFile(target, true);
                            }
                        }
                    }
                    // The bool reports an error: false here, true in the catch block along with
                    // the message. If no file matches, onSuccess is never called.
                    onSuccess(false, "Extraction complete.");
                }
                catch (Exception ex)
                {
                    onSuccess(true, ex.Message ?? "");
                }
            }
            else
            {

            }
        }
        /// <summary>
        /// Returns an empty string for a missing file or any exception.
        /// </summary>
        private string GetDllVersion(string dllFilePath)
        {
            try
            {
                if (File.Exists(dllFilePath))
                {
                    // Get the version information using FileVersionInfo
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(dllFilePath);
                    return versionInfo.FileVersion;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        public void PerformUpdate()
        {
            string sep = "\\";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                sep = "/";
            }

            string updaterExe = Path.Combine(ChatS.PathUpdate, "ObsalinUpdater.exe");
            // The entry assembly's name is used for both the executable and the archive, so the
            // archive is expected as name + "v" + Version + ".zip".
            string assemblyName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;

            string mainExe = Path.Combine(ChatS.PathBin, assemblyName + ".exe");
            string startupfolder = ChatS.PathRoot + sep;
            string updateZip = Path.Combine(ChatS.PathUpdate, assemblyName + "v" + ChatS.Version + ".zip");

            ProcessStartInfo startInfo = new()
            {
                FileName = updaterExe,
                UseShellExecute = true,
                RedirectStandardOutput = false,
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Normal,
                // sep once more before the closing quote, so that Windows reads the folder's trailing \ as \, not as an escaped quote.
                Arguments = "\"" + mainExe + "\" \"" + updateZip + "\" \"" + startupfolder + sep + "\""
            };

            Process process = new();
            process.StartInfo = startInfo;
            // Returns right after starting the updater, without waiting for it to finish.
            process.Start();
        }
        private static string[] SearchFilesByPartialName(string folderPath, string partialName)
        {
            string dataSearch = "*" + partialName + "*";
            return Directory.GetFiles(folderPath, dataSearch);
        }
        /// <summary>
        /// Empty default, used when the caller passes no progress callback.
        /// </summary>
        public static void DownloadProgress(int progress, string downloaded, string totalDownloaded, string speedDownload)
        {

        }
        /// <summary>
        /// Runs on whichever thread WebClient raises its progress events on.
        /// </summary>
        private void WebClient_DownloadProgressChanged(int progress, string downloaded, string totalDownloaded, string speedDownload)
        {
            if (downloadProgressFunc != null)
            {
                downloadProgressFunc(progress, downloaded, totalDownloaded, speedDownload);
            }
        }
        /// <summary>
        /// Empty default, used when the caller passes no completion callback.
        /// </summary>
        public static void DownloadComplete(object sender, object e)
        {

        }
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The client is disposed and the field cleared before the callback runs, so a new
            // download can create a fresh client and a later cancel does nothing.
            webClient.Dispose();
            webClient = null;
            if (downloadCompleteFunc != null)
            {
                downloadCompleteFunc(sender, e);
            }
        }
        /// <summary>
        /// The parameters are typed as object because the existing-file path passes null and
        /// DownloadCompleteArgs, while the download path passes AsyncCompletedEventArgs.
        /// </summary>
        public delegate void DownloadCompleteFunc(object sender, object e);

        public delegate void DownloadProgressFunc(int progress, string downloaded, string totalDownloaded, string speedDownload);
    }
}
