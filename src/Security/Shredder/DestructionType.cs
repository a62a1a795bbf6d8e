namespace MisaLin.Security.Shredder
{
    /// <summary>
    /// More passes mean more overwrites, so Gutmann takes the longest and StandardDelete performs
    /// no overwrite at all.
    /// </summary>
    public enum DestructionType
    {
        /// <summary>
        /// Like Windows delete
        /// </summary>
        StandardDelete,
        /// <summary>
        /// Dod standard 5220.22-M, 3 passes
        /// </summary>
        DoD,
        /// <summary>
        /// Gutmann shred algorithm, 35 passes
        /// </summary>
        Gutmann,
    }
}
