/*
 * Maps each FileEncryptionResult to its message string from the resources, one case per outcome of
 * locking or unlocking a file.
 */
using MisaLin.Properties;
using MisaLin.Security.Enums;

namespace MisaLin.Security.Tools
{
    public static class EncryptionResultConverter
    {
        public static string EncryptionResultToString(FileEncryptionResult result)
        {
            switch (result)
            {
                case FileEncryptionResult.Success: return Resources.OK;
                case FileEncryptionResult.NotEncrypted: return Resources.FileNotEncrypted;
                case FileEncryptionResult.AlreadyEncrypted: return Resources.FileAlreadyEncrypted;
                case FileEncryptionResult.EncryptionFailed: return Resources.EncryptionFailed;
                case FileEncryptionResult.DecryptionFailed: return Resources.DecryptionFailed;
                // InvalidPassword, and any value not listed above, falls through to this message.
                default: return Resources.InvalidPassword;
            }
        }
    }
}
