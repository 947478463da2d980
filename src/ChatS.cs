namespace SolraRix
{
    using System;
    using System.IO;

    /// <summary>
    /// Paths and version shared by the update jobs. PathRoot and PathBin default to the folder that
    /// the program runs from; PathUpdate to its folder "update", created when missing.
    /// </summary>
    public static class ChatS
    {
        private static string pathUpdate;

        public static string PathRoot { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        public static string PathBin { get; set; } = PathRoot;
        public static string PathUpdate
        {
            get => Directory.CreateDirectory(pathUpdate ?? Path.Combine(PathRoot, "update")).FullName;
            set => pathUpdate = value;
        }
        /// <summary>
        /// The version of the update being installed; the start sets it.
        /// </summary>
        public static string Version { get; set; }

    }
}
