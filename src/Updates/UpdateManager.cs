/*
 * Downloads the published version text and reports whether it is newer than the running assembly's
 * version; any failure in the download or the parse is logged and counts as no update.
 */
using System;
using System.Net;
using System.Reflection;
using MisaLin.Settings;
using MisaLin.Utils;

namespace MisaLin.Updates
{
    /// <summary>
    /// Compares the newest version, published as text at SystemPaths.UpdateUrl, with the running
    /// one.
    /// </summary>
    public class UpdateManager
    {
        public bool IsNewerVersionAvailable()
        {
            try
            {
                using (var client = new WebClient())
                {
                    // Trim drops surrounding whitespace, such as a trailing newline, before
                    // parsing.
                    var newest = Version.Parse(client.DownloadString(SystemPaths.UpdateUrl).Trim());
                    // Versions compare component by component, so 1.10 counts as newer than 1.9.
                    return newest > Assembly.GetExecutingAssembly().GetName().Version;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
                return false;
            }
        }
    }
}
