namespace MisaLin.Security.Password
{
    /// <summary>
    /// What a key is derived from: the password, its salt, the number of iterations and the
    /// length of the key in bytes.
    /// </summary>
    public class PasswordParams
    {
        public string Password { get; set; }
        public byte[] Salt { get; set; }
        public int Iterations { get; set; }
        public int KeyLength { get; set; }
    }
}
