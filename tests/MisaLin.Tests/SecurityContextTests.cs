/*
 * These xUnit tests run SecurityContext against real files in a temporary folder that each test
 * instance creates and then deletes with everything in it. They lock and unlock through the shared
 * instance with one fixed password. They cover round trips of names and contents, numbering of
 * taken names, wrong passwords, the password rules, reading hints and refusal of files of the
 * wrong kind.
 */
using MisaLin.Security;
using MisaLin.Security.Enums;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MisaLin.Tests
{
    public class SecurityContextTests : IDisposable
    {
        private const string Password = "correct horse";
        private readonly SecurityContext _context = SecurityContext.Instance;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty folder under
        /// a random name.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        private string WriteFile(string name, byte[] content)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// The file extension is always kept, and the test fails at once unless locking succeeds.
        /// </summary>
        private string Lock(string path, string hint = null, bool encryptFilename = false, bool keepSourceFile = false)
        {
            Assert.Equal(FileEncryptionResult.Success, _context.EncryptFile(Password, hint, path, encryptFilename, true, keepSourceFile, out var locked, out _));
            return locked;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LockThenUnlock_RestoresNameAndBytes(bool encryptFilename)
        {
            // Bigger than one copy buffer, and not a whole number of AES blocks.
            var content = new byte[200001];
            // A fixed seed makes the content the same in every run.
            new Random(1).NextBytes(content);
            var path = WriteFile("report.pdf", content);

            var locked = Lock(path, encryptFilename: encryptFilename);
            Assert.False(File.Exists(path));
            Assert.EndsWith(".pdf.gv", locked);
            // A GUID stem never starts with "report", while a plain stem keeps it.
            Assert.Equal(!encryptFilename, Path.GetFileName(locked).StartsWith("report"));

            Assert.Equal(FileEncryptionResult.Success, _context.DecryptFile(Password, locked, false, out var unlocked, out _));
            // Locking deleted the source, so the stored name comes back unnumbered in the same
            // place.
            Assert.Equal(path, unlocked);
            Assert.Equal(content, File.ReadAllBytes(path));
            Assert.False(File.Exists(locked));
        }

        [Fact]
        public void TakenNames_AreNumberedNotOverwritten()
        {
            var path = WriteFile("report.pdf", new byte[] { 1, 2, 3 });
            // This takes the name locking would pick first, so the locked copy must be numbered.
            WriteFile("report.pdf.gv", new byte[] { 4 });

            var locked = Lock(path, keepSourceFile: true);
            Assert.Equal(Path.Combine(_folder, "report (1).pdf.gv"), locked);

            Assert.Equal(FileEncryptionResult.Success, _context.DecryptFile(Password, locked, true, out var unlocked, out _));
            // report.pdf is still there because keepSourceFile kept it, so the unlocked copy is
            // numbered too.
            Assert.Equal(Path.Combine(_folder, "report (1).pdf"), unlocked);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(unlocked));
            Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(Path.Combine(_folder, "report.pdf.gv")));
            Assert.True(File.Exists(locked));
        }

        [Fact]
        public void WrongPassword_IsInvalidAndWritesNothing()
        {
            var locked = Lock(WriteFile("report.pdf", new byte[100]));

            Assert.Equal(FileEncryptionResult.InvalidPassword, _context.DecryptFile("wrong password", locked, false, out var unlocked, out _));
            Assert.Null(unlocked);
            // Only the locked file remains: locking removed the source, and the failed unlock
            // wrote nothing.
            Assert.Equal(new[] { locked }, Directory.GetFiles(_folder));
        }

        [Theory]
        [InlineData("1234567", "1234567", PasswordValidationResult.TooShort)]
        [InlineData("12345678", "12345679", PasswordValidationResult.DoesNotMatch)]
        [InlineData("12345678", "12345678", PasswordValidationResult.Success)]
        public void PasswordRules(string password, string confirmPassword, PasswordValidationResult expected)
        {
            Assert.Equal(expected, _context.ValidatePassword(password, confirmPassword));
        }

        [Theory]
        [InlineData("Name of the cat: Müsli", "Name of the cat: Müsli")]
        [InlineData(null, "")]
        public void Hint_IsReadBackWithoutPassword(string hint, string expected)
        {
            // For a null hint the header holds an empty string, which is read back as empty
            // without the password.
            var locked = Lock(WriteFile("report.pdf", new byte[10]), hint);

            Assert.Equal(expected, _context.GetPasswordHint(locked));
        }

        [Fact]
        public void WrongKindOfFile_IsRefused()
        {
            var plain = WriteFile("plain.txt", new byte[10]);
            // This file has the locked extension but zero bytes where the marker should be.
            var fake = WriteFile("fake.gv", new byte[100]);

            Assert.Equal(FileEncryptionResult.NotEncrypted, _context.DecryptFile(Password, plain, false, out _, out _));
            Assert.Equal(FileEncryptionResult.NotEncrypted, _context.DecryptFile(Password, fake, false, out _, out _));
            // The file is refused by its name before any reading.
            Assert.Equal(FileEncryptionResult.AlreadyEncrypted, _context.EncryptFile(Password, null, fake, false, true, true, out _, out _));
            // Neither call created a file.
            Assert.Equal(2, Directory.GetFiles(_folder).Length);
        }
    }
}
