namespace MisaLin.Security.Enums
{
    // Information returned by the file encryption logic
    public enum FileEncryptionResult
    {
        /// <summary>
        /// Values are matched by name, so new members belong at the end to keep existing numbers
        /// unchanged.
        /// </summary>
        Success,
        NotEncrypted,
        AlreadyEncrypted,
        EncryptionFailed,
        DecryptionFailed,
        InvalidPassword,
    }
}
