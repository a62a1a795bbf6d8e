namespace MisaLin.Security.Tools
{
    /// <summary>
    /// Readable file sizes, handed on to the ByteSize package.
    /// </summary>
    public static class ByteSize
    {
        public static ByteSizeLib.ByteSize FromBytes(double bytes)
        {
            return ByteSizeLib.ByteSize.FromBytes(bytes);
        }
    }
}
