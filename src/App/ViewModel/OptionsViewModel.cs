/*
 * Holds four user options, writes them as JSON to the settings file on every change, and restores
 * them with Load. Each setter stores the value, calls Save, then raises the change event. Load and
 * Save share the _throttle flag, so that assigning the loaded values through the setters doesn't
 * rewrite the file once for each value.
 */
using System;
using System.IO;
using MisaLin.Framework;
using MisaLin.Settings;
using MisaLin.Utils;
using Newtonsoft.Json;

namespace MisaLin.App.ViewModel
{
    public class OptionsViewModel : ObservableObject
    {
        public bool UnlockToCopy { get=> _unlockToCopy; set { _unlockToCopy = value;Save();RaisePropertyChangedEvent("UnlockToCopy"); } }
        public bool DeleteSourceFile { get => _deleteSourceFile; set { _deleteSourceFile = value; Save(); RaisePropertyChangedEvent("DeleteSourceFile"); } }
        public bool EncryptFilename { get => _encryptFilename; set { _encryptFilename = value; Save(); RaisePropertyChangedEvent("EncryptFilename"); } }
        public bool KeepFileExtension { get => _keepFileExtension; set { _keepFileExtension = value; Save(); RaisePropertyChangedEvent("KeepFileExtension"); } }

        private bool _unlockToCopy;
        private bool _deleteSourceFile;
        private bool _encryptFilename;
        /// <summary>
        /// KeepFileExtension starts true and the other three start false, until Load replaces them.
        /// </summary>
        private bool _keepFileExtension = true;
        private bool _throttle;

        public OptionsViewModel()
        {

        }

        public void Load()
        {
            try
            {
                if (_throttle) return;
                if (File.Exists(SystemPaths.SettingsFilename))
                {
                    _throttle = true; 
                    // Deserializing gives a separate instance, whose four public properties are
                    // then copied into this one through the setters.
                    var options = JsonConvert.DeserializeObject<OptionsViewModel>(File.ReadAllText(SystemPaths.SettingsFilename));
                    if (options != null)
                    {
                        DeleteSourceFile = options.DeleteSourceFile;
                        KeepFileExtension = options.KeepFileExtension;
                        EncryptFilename = options.EncryptFilename;
                        UnlockToCopy = options.UnlockToCopy;
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so an unreadable or malformed settings file
                // leaves the current values in place.
                Logger.Instance.Log(ex);
            }
            finally
            {
                _throttle = false;
            }
        }

        public void Save()
        {
            try
            {
                // While Load is copying values the flag is set, so Save returns without writing.
                if (_throttle) return;
                if (!Directory.Exists(SystemPaths.SettingsPath))
                {
                    Directory.CreateDirectory(SystemPaths.SettingsPath);
                }
                // Serialization takes the public properties, so the file holds the four option
                // values and no private fields.
                var fileContents = JsonConvert.SerializeObject(this);
                File.WriteAllText(SystemPaths.SettingsFilename, fileContents);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }
    }
}
