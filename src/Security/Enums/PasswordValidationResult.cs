/*
 * Outcome of a password check: success, too short, or mismatch.
 */
namespace MisaLin.Security.Enums
{
    public enum PasswordValidationResult
    {
        Success,
        TooShort,
        DoesNotMatch,
    }
}
