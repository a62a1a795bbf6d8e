/*
 * EncryptFile and DecryptFile mirror each other. Locking derives keys from a fresh salt, writes
 * the header through the HMAC stream, and writes the name and contents through AES layered on top
 * of it. Unlocking reads the header back, derives the same keys from it, checks the MAC over the
 * whole file before decrypting, and restores the stored name next to the locked file. Both pick
 * free names with UniqueName and FileMode.CreateNew, report failures as result values with the
 * exception message, and delete their own half-written output. GetPasswordHint reads only the
 * plain header.
 */
using MisaLin.Properties;
using MisaLin.Security.Enums;
using MisaLin.Security.Password;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MisaLin.Security
{
    /// <summary>
    /// Locks and unlocks files. A locked file is a header (marker, salt, iterations, IV, plain
    /// hint), then AES-256-CBC of the original name and the contents, then an HMAC-SHA256 of
    /// everything before it. The password derives 64 bytes: the AES key, then the HMAC key.
    /// </summary>
    public class SecurityContext
    {
        private static readonly byte[] Marker = Encoding.ASCII.GetBytes("MISALIN1");
        /// <summary>
        /// Only new files use this count; DecryptFile takes the count stored in each header, so
        /// changing it leaves older files readable.
        /// </summary>
        private const int Iterations = 100000;
        private const int MacLength = 32;
        private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();
        private readonly IPBKDF _pbkdf = new Pbkdf2();

        public static SecurityContext Instance { get; } = new SecurityContext();

        public PasswordValidationResult ValidatePassword(string password, string confirmPassword)
        {
            // This is checked before the match, so a matching pair under 8 characters is still
            // TooShort; Length counts UTF-16 code units, not letters.
            if (string.IsNullOrEmpty(password) || password.Length < 8)
                return PasswordValidationResult.TooShort;

            return password == confirmPassword ? PasswordValidationResult.Success : PasswordValidationResult.DoesNotMatch;
        }

        public FileEncryptionResult EncryptFile(string password, string hint, string filename, bool encryptFilename, bool keepFileExtension, bool keepSourceFile, out string newFileName, out string exceptionMessage)
        {
            newFileName = exceptionMessage = null;
            if (IsLockedName(filename))
                return FileEncryptionResult.AlreadyEncrypted;

            string output = null;
            try
            {
                var name = Path.GetFileName(filename);
                // Each file gets a fresh random salt and IV, so locking the same file twice with
                // the same password gives different bytes; a null hint is stored as empty.
                var header = new Header { Salt = RandomBytes(16), Iterations = Iterations, IV = RandomBytes(16), Hint = hint ?? string.Empty };
                var keys = DeriveKeys(password, header);
                // With encryptFilename the stem is the 32 hex digits of a new GUID, and the real
                // name survives only inside the ciphertext; for "report.pdf" with the extension
                // kept, the tests show the target "report.pdf.gv".
                var stem = encryptFilename ? Guid.NewGuid().ToString("N") : Path.GetFileNameWithoutExtension(name);
                var path = UniqueName(Path.GetDirectoryName(filename), stem, (keepFileExtension ? Path.GetExtension(name) : string.Empty) + Resources.GVExtension);

                using (var source = File.OpenRead(filename))
                using (var target = new FileStream(path, FileMode.CreateNew))
                {
                    output = path;
                    using (var hmac = new HMACSHA256(keys.Skip(32).ToArray()))
                    using (var aes = Aes.Create())
                    using (var macStream = new CryptoStream(target, hmac, CryptoStreamMode.Write))
                    using (var aesStream = new CryptoStream(macStream, aes.CreateEncryptor(keys.Take(32).ToArray(), header.IV), CryptoStreamMode.Write))
                    {
                        // Everything written to macStream passes through the HMAC to the file.
                        header.Write(macStream);
                        // The original file name goes first inside the ciphertext, as a
                        // length-prefixed UTF-8 string that DecryptFile reads back before the
                        // contents.
                        new BinaryWriter(aesStream).Write(name);
                        source.CopyTo(aesStream);
                        // Also completes the HMAC, as the stream below is a CryptoStream too.
                        aesStream.FlushFinalBlock();
                        target.Write(hmac.Hash, 0, MacLength);
                    }
                }

                // The source is removed only after the locked file is complete; if this delete
                // throws, the catch removes the locked file and the source stays.
                if (!keepSourceFile)
                    File.Delete(filename);

                newFileName = path;
                return FileEncryptionResult.Success;
            }
            catch (Exception ex)
            {
                // output is set only once this call has created its target, so a failure before
                // that, including CreateNew finding the name taken, deletes nothing.
                if (output != null)
                    File.Delete(output);

                exceptionMessage = ex.Message;
                return FileEncryptionResult.EncryptionFailed;
            }
        }

        public FileEncryptionResult DecryptFile(string password, string filename, bool unlockToCopy, out string newFileName, out string exceptionMessage)
        {
            newFileName = exceptionMessage = null;
            if (!IsLockedName(filename))
                return FileEncryptionResult.NotEncrypted;

            string output = null;
            try
            {
                using (var source = File.OpenRead(filename))
                {
                    var header = Header.Read(source);
                    // A .gv file without the marker, such as one of all zeros, counts as not
                    // locked rather than as a failure.
                    if (header == null)
                        return FileEncryptionResult.NotEncrypted;

                    var keys = DeriveKeys(password, header);
                    var cipherStart = source.Position;
                    var macStart = source.Length - MacLength;

                    // The whole file is checked before anything is written.
                    source.Position = 0;
                    using (var hmac = new HMACSHA256(keys.Skip(32).ToArray()))
                    {
                        // This covers byte 0 up to macStart, the same header and ciphertext
                        // EncryptFile fed in. BoundedStream moves source's own position, so
                        // afterwards source sits at macStart and the reader takes exactly the
                        // stored 32 bytes.
                        var mac = hmac.ComputeHash(new BoundedStream(source, macStart));
                        // A wrong password and a changed byte anywhere give the same result, and
                        // since no output exists yet there is nothing to clean up.
                        if (!FixedTimeEquals(mac, new BinaryReader(source).ReadBytes(MacLength)))
                            return FileEncryptionResult.InvalidPassword;
                    }

                    source.Position = cipherStart;
                    using (var aes = Aes.Create())
                    using (var plain = new CryptoStream(new BoundedStream(source, macStart), aes.CreateDecryptor(keys.Take(32).ToArray(), header.IV), CryptoStreamMode.Read))
                    {
                        // GetFileName drops any folder part of the stored name, so the output
                        // stays beside the locked file; a GUID-named file comes back under its
                        // stored real name.
                        var name = Path.GetFileName(new BinaryReader(plain).ReadString());
                        var path = UniqueName(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(name), Path.GetExtension(name));
                        using (var target = new FileStream(path, FileMode.CreateNew))
                        {
                            output = path;
                            // Bad padding or a truncated stream throws here, and the catch deletes
                            // the partial output.
                            plain.CopyTo(target);
                        }
                    }
                }

                if (!unlockToCopy)
                    File.Delete(filename);

                newFileName = output;
                return FileEncryptionResult.Success;
            }
            catch (Exception ex)
            {
                if (output != null)
                    File.Delete(output);

                exceptionMessage = ex.Message;
                return FileEncryptionResult.DecryptionFailed;
            }
        }

        /// <summary>
        /// Reads the hint of a locked file, which needs no password; empty when none was given.
        /// </summary>
        public string GetPasswordHint(string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                // A file without the marker gives an empty string; errors while opening or reading
                // the file are not caught and reach the caller.
                return Header.Read(stream)?.Hint ?? string.Empty;
            }
        }

        private static bool IsLockedName(string filename) => filename.EndsWith(Resources.GVExtension, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The salt and count come from the header, so the same password and file always give the
        /// same 64 bytes.
        /// </summary>
        private byte[] DeriveKeys(string password, Header header) =>
            _pbkdf.HashPassword(new PasswordParams { Password = password, Salt = header.Salt, Iterations = header.Iterations, KeyLength = 64 });

        private static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            _random.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// The path for stem + extensions in the folder, numbered "stem (1)extensions" and up when
        /// taken.
        /// </summary>
        private static string UniqueName(string folder, string stem, string extensions)
        {
            // With "report.pdf.gv" taken, i = 1 gives "report (1).pdf.gv": the number goes before
            // all the extensions, not just the last one.
            var path = Path.Combine(folder, stem + extensions);
            for (var i = 1; File.Exists(path); i++)
                path = Path.Combine(folder, $"{stem} ({i}){extensions}");

            return path;
        }

        private static bool FixedTimeEquals(byte[] a, byte[] b)
        {
            var difference = a.Length ^ b.Length;
            // There is no early exit, so the time does not depend on where the first difference
            // lies; for {1,2} against {1,3} the last step ORs in 2^3 = 1, giving false. Unequal
            // lengths are already non-zero from the XOR above.
            for (var i = 0; i < a.Length && i < b.Length; i++)
                difference |= a[i] ^ b[i];

            return difference == 0;
        }

        /// <summary>
        /// The plain part at the start of a locked file. Strings are UTF-8 with a length prefix.
        /// </summary>
        private class Header
        {
            public byte[] Salt;
            public int Iterations;
            public byte[] IV;
            public string Hint;

            public void Write(Stream stream)
            {
                var writer = new BinaryWriter(stream);
                writer.Write(Marker);
                // Salt and IV are written raw with no length prefix, so Read must take exactly 16
                // bytes for each.
                writer.Write(Salt);
                writer.Write(Iterations);
                writer.Write(IV);
                writer.Write(Hint);
            }

            /// <summary>
            /// Null when the stream does not start with the marker.
            /// </summary>
            public static Header Read(Stream stream)
            {
                var reader = new BinaryReader(stream);
                // At the end of a short file ReadBytes returns fewer bytes, which also fails this
                // test; a file with the marker but cut short later throws instead.
                if (!reader.ReadBytes(Marker.Length).SequenceEqual(Marker))
                    return null;

                return new Header { Salt = reader.ReadBytes(16), Iterations = reader.ReadInt32(), IV = reader.ReadBytes(16), Hint = reader.ReadString() };
            }
        }

        /// <summary>
        /// Reads a stream only up to a given position, so the HMAC at the end is left out.
        /// </summary>
        private class BoundedStream : Stream
        {
            private readonly Stream _stream;
            private readonly long _end;

            public BoundedStream(Stream stream, long end)
            {
                _stream = stream;
                _end = end;
            }

            /// <summary>
            /// The count is clipped to what is left before _end: at position 990 with _end 1000 and
            /// count 4096, at most 10 bytes are read. At _end the count becomes 0, which readers
            /// take as the end of the stream.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, (int)Math.Min(count, _end - _stream.Position));

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
