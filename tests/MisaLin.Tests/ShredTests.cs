/*
 * Runs FileDestroyer's DoD method on a temporary file and on a missing path, and checks that
 * ProgressViewModel accepts Cancelled being cleared after its token source is disposed.
 */
using System;
using System.IO;
using System.Threading;
using MisaLin.App.ViewModel;
using MisaLin.Security.Shredder;
using Xunit;

namespace MisaLin.Tests
{
    public class ShredTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void DoDDestroyOverwritesThreeTimesAndLeavesNoFile()
        {
            var file = Path.Combine(_folder, "secret.txt");
            // Zero bytes are enough here, since only the passes and the removal are checked.
            File.WriteAllBytes(file, new byte[100000]);
            var progress = new ProgressViewModel();

            Assert.Equal(DestroyResult.Success, FileDestroyer.Instance.Destroy(file, DestructionType.DoD, progress));
            Assert.False(File.Exists(file));
            // ProgressCurrent ends at 3, the number of DoD overwrite passes this test expects.
            Assert.Equal(3, progress.ProgressCurrent);
        }

        [Fact]
        public void MissingFileGivesFileDoesNotExist()
        {
            // The path is never written, so the destroyer must report it rather than throw.
            Assert.Equal(DestroyResult.FileDoesNotExist, FileDestroyer.Instance.Destroy(Path.Combine(_folder, "gone.txt"), DestructionType.DoD, new ProgressViewModel()));
        }

        [Fact]
        public void ClearingCancelledAfterTheRunDoesNotThrow()
        {
            var progress = new ProgressViewModel();
            using (progress.CancellationTokenSource = new CancellationTokenSource())
            {
                progress.Cancelled = true;
            }

            // The using block has already disposed the token source, so this set runs against a
            // disposed source.
            progress.Cancelled = false;

            Assert.False(progress.Cancelled);
        }
    }
}
