namespace SolraRix
{
    using Newtonsoft.Json;
    using System;
    using System.Threading;

    internal static class Program
    {
        /// <summary>
        /// Writes one new account as JSON. Given URL and VERSION, it then downloads that update,
        /// extracts it and starts the updater; Ctrl+C cancels the download.
        /// </summary>
        private static void Main(string[] args)
        {
            Console.WriteLine(JsonConvert.SerializeObject(new Account { Id = IdGenerator2.NextId() }));
            if (args.Length < 2)
            {
                return;
            }
            ChatS.Version = args[1];
            AutoUpdate autoUpdate = new AutoUpdate();
            ManualResetEvent completed = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                autoUpdate.CancelDownloadUpdate();
            };
            autoUpdate.PerformDownloadUpdate(args[0],
                (progress, downloaded, total, speed) => Console.WriteLine($"{progress}% {downloaded} / {total} {speed}"),
                (sender, e) => completed.Set());
            completed.WaitOne();
            autoUpdate.ApplyUpdate(args[1], (error, message) =>
            {
                Console.WriteLine(message);
                if (!error)
                {
                    autoUpdate.PerformUpdate();
                }
            });
        }
    }
}
