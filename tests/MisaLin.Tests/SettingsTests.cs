/*
 * Checks that options changed on one OptionsViewModel are written to a settings file in a fresh
 * temporary folder and read back by a second instance's Load.
 */
using System;
using System.IO;
using MisaLin.App.ViewModel;
using MisaLin.Settings;
using Xunit;

// The settings folder is one static path for the whole program, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MisaLin.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SettingsTests()
        {
            // Pointing the shared static path at a random folder keeps real settings untouched;
            // Dispose deletes it recursively, so each test must cause it to be created.
            SystemPaths.SettingsPath = _folder;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ChangedOptionsAreSavedAndLoadedBack()
        {
            new OptionsViewModel { EncryptFilename = true, KeepFileExtension = false, UnlockToCopy = true };
            Assert.True(File.Exists(SystemPaths.SettingsFilename));

            var loaded = new OptionsViewModel();
            loaded.Load();

            Assert.True(loaded.EncryptFilename);
            Assert.False(loaded.KeepFileExtension);
            Assert.True(loaded.UnlockToCopy);
            Assert.False(loaded.DeleteSourceFile);
        }
    }
}
