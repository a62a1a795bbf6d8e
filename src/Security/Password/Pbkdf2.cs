/*
 * Derives KeyLength bytes from the password and salt by PBKDF2 over HMAC-SHA256 with the given
 * iterations; the same parameters always give the same bytes.
 */
using System.Security.Cryptography;

namespace MisaLin.Security.Password
{
    /// <summary>
    /// PBKDF2 with HMAC-SHA256.
    /// </summary>
    public class Pbkdf2 : IPBKDF
    {
        public byte[] HashPassword(PasswordParams passwordParams)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(passwordParams.Password, passwordParams.Salt, passwordParams.Iterations, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(passwordParams.KeyLength);
            }
        }
    }
}
