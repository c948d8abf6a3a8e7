namespace ICSWriter
{
    /// <summary>
    /// Failures of the ICS writer, translated by ICSWriterException.
    /// </summary>
    enum ICSErrorCode
    {
        /// <summary>
        /// ICSWriterException assigns codes 1 to 3 itself, not these enum values.
        /// </summary>
        PathNull,
        ObjectNull,
        FileNotSaved
    }
}
