namespace MisaLin.Security.Password
{
    // Password-based key derivation function interface
    public interface IPBKDF
    {
        /// <summary>
        /// The same parameters must always derive the same bytes, or locked files could not be
        /// unlocked.
        /// </summary>
        byte[] HashPassword(PasswordParams passwordParams);
    }
}
