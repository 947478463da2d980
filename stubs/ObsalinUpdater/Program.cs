// Stand-in for the updater program that AutoUpdate.PerformUpdate starts, which these files don't
// hold and that can't be had. Arguments: the main exe, the update zip and the startup folder. It
// extracts the zip into the startup folder, replacing files, then starts the main exe again.
namespace ObsalinUpdater
{
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (ZipArchive archive = ZipFile.OpenRead(args[1]))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(args[2], entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (entry.Name != "")
                    {
                        entry.ExtractToFile(target, true);
                    }
                }
            }
            Process.Start(args[0]);
        }
    }
}
