namespace MisaLin.UI.Visuals
{
    /// <summary>
    /// Each value's factor equals its DPI divided by 96; for example 120/96 gives 1.25, and 196/96
    /// gives about 2.0417.
    /// </summary>
    public enum DPI
    {
        /// <summary>
        /// Default
        /// </summary>
        dpi_96,
        /// <summary>
        /// SizeToFact=1.25
        /// </summary>
        dpi_120,
        /// <summary>
        /// SizeToFact=1.5
        /// </summary>
        dpi_150,
        /// <summary>
        /// SizeToFact=2.0416666
        /// </summary>
        dpi_196,
        /// <summary>
        /// Default
        /// </summary>
        notSet,
    }
}
