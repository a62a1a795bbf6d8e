using System;
using System.IO;

namespace MisaLin.Settings
{
    /// <summary>
    /// Where the settings and the log are kept, and the addresses of the update check and the
    /// download page.
    /// </summary>
    public static class SystemPaths
    {
        public static string SettingsPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MisaLin");
        public static string SettingsFilename => Path.Combine(SettingsPath, "settings.json");
        public static string LogFilename => Path.Combine(SettingsPath, "log.txt");
        public static string DownloadPage { get; set; } = "https://misalin.example/download";
        public static string UpdateUrl { get; set; } = "https://misalin.example/version.txt";
    }
}
