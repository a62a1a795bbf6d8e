/*
 * Destroy opens the file for exclusive writing and picks a list of passes by destruction type. It
 * runs Overwrite once per pass over the file's full length, counting passes in the progress view
 * model, then deletes the file. Overwrite fills one buffer with the pass pattern, or with fresh
 * random bytes for each chunk, and flushes to disk after each pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MisaLin.App.ViewModel;
using MisaLin.Utils;

namespace MisaLin.Security.Shredder
{
    /// <summary>
    /// Overwrites a file in place, pass by pass, then deletes it. A null pattern is a pass of
    /// random data.
    /// </summary>
    public class FileDestroyer
    {
        /// <summary>
        /// There are three passes: all 0x00, all 0xFF, then random.
        /// </summary>
        private static readonly byte[][] DoDPasses = { new byte[] { 0x00 }, new byte[] { 0xFF }, null };

        private static readonly byte[][] GutmannPasses = BuildGutmannPasses();

        public static FileDestroyer Instance { get; } = new FileDestroyer();

        public DestroyResult Destroy(string filename, DestructionType type, ProgressViewModel progress)
        {
            if (!File.Exists(filename))
                return DestroyResult.FileDoesNotExist;

            FileStream stream;
            try
            {
                // Any failure to open, whether the file is in use elsewhere, access is denied or
                // anything else, is reported as FileLocked.
                stream = new FileStream(filename, FileMode.Open, FileAccess.Write, FileShare.None);
            }
            catch (Exception)
            {
                return DestroyResult.FileLocked;
            }

            try
            {
                using (stream)
                {
                    // Any other type gets no passes: the progress maximum is 0 and the file is
                    // deleted without being overwritten.
                    var passes = type == DestructionType.Gutmann ? GutmannPasses : type == DestructionType.DoD ? DoDPasses : new byte[0][];
                    progress.ProgressMax = passes.Length;
                    progress.ProgressCurrent = 0;

                    foreach (var pattern in passes)
                    {
                        Overwrite(stream, pattern);
                        progress.ProgressCurrent++;
                    }
                }

                File.Delete(filename);
                return DestroyResult.Success;
            }
            catch (Exception ex)
            {
                // The file is left in place, possibly partly overwritten.
                Logger.Instance.Log(ex);
                return DestroyResult.Fail;
            }
        }

        private static void Overwrite(FileStream stream, byte[] pattern)
        {
            // A multiple of 3, so that the three-byte patterns run on unbroken across buffers.
            var buffer = new byte[3 * 16384];
            if (pattern != null)
            {
                // The pattern repeats through the buffer; with three bytes, index 3 takes
                // pattern[0] again.
                for (var i = 0; i < buffer.Length; i++)
                    buffer[i] = pattern[i % pattern.Length];
            }

            using (var random = RandomNumberGenerator.Create())
            {
                stream.Position = 0;
                // Only the current length is covered, so the file never grows: for 100000 bytes
                // the writes are 49152, 49152 and 1696.
                for (long left = stream.Length; left > 0; left -= buffer.Length)
                {
                    if (pattern == null)
                        random.GetBytes(buffer);
                    stream.Write(buffer, 0, (int)Math.Min(left, buffer.Length));
                }
            }

            // Flush(true) also makes the OS write its cached data to disk before the next pass
            // starts.
            stream.Flush(true);
        }

        private static byte[][] BuildGutmannPasses()
        {
            // There are 35 passes in all: four random, two single-byte, three three-byte, sixteen
            // single-byte from the loop, six three-byte and four random.
            var passes = new List<byte[]> { null, null, null, null, new byte[] { 0x55 }, new byte[] { 0xAA } };
            passes.Add(new byte[] { 0x92, 0x49, 0x24 });
            passes.Add(new byte[] { 0x49, 0x24, 0x92 });
            passes.Add(new byte[] { 0x24, 0x92, 0x49 });
            for (var value = 0x00; value <= 0xFF; value += 0x11)
                passes.Add(new[] { (byte)value });
            passes.Add(new byte[] { 0x92, 0x49, 0x24 });
            passes.Add(new byte[] { 0x49, 0x24, 0x92 });
            passes.Add(new byte[] { 0x24, 0x92, 0x49 });
            passes.Add(new byte[] { 0x6D, 0xB6, 0xDB });
            passes.Add(new byte[] { 0xB6, 0xDB, 0x6D });
            passes.Add(new byte[] { 0xDB, 0x6D, 0xB6 });
            passes.AddRange(new byte[][] { null, null, null, null });
            return passes.ToArray();
        }
    }
}
