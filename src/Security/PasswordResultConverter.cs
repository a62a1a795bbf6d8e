/*
 * Maps a PasswordValidationResult to its message string from the resources.
 */
using MisaLin.Properties;
using MisaLin.Security.Enums;

namespace MisaLin.Security
{
    public static class PasswordResultConverter
    {
        public static string ToString(PasswordValidationResult result)
        {
            switch (result)
            {
                case PasswordValidationResult.TooShort: return Resources.PasswordTooShort;
                case PasswordValidationResult.DoesNotMatch: return Resources.PasswordsDoNotMatch;
                // Success, and any value not named above, gives the OK message.
                default: return Resources.OK;
            }
        }
    }
}
