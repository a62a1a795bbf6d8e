using System;
using System.IO;
using System.Windows;
using MisaLin.Settings;

namespace MisaLin.Utils
{
    /// <summary>
    /// Appends errors to the log file; logging itself never throws.
    /// </summary>
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public void Log(Exception ex, bool showMessage = false)
        {
            try
            {
                Directory.CreateDirectory(SystemPaths.SettingsPath);
                File.AppendAllText(SystemPaths.LogFilename, $"{DateTime.Now:O} {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}");
            }
            catch
            {
                // Nowhere left to report a failure to log.
            }

            if (showMessage)
                ShowMessage(ex);
        }

        private static void ShowMessage(Exception ex)
        {
            MessageBox.Show(ex.Message, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
