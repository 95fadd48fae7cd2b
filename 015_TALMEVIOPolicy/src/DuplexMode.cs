namespace TALMEVIO.Policy
{
    /// <summary>
    /// The duplexing mode of the job
    /// </summary>
    public enum DuplexMode
    {
        /// <summary>
        /// Unknown duplexing
        /// </summary>
        Unknown,
        /// <summary>
        /// No duplexing
        /// </summary>
        Simplex,
        /// <summary>
        /// Long edge duplexing
        /// </summary>
        LongEdgeBinding,
        /// <summary>
        /// Short edge duplexing
        /// </summary>
        ShortEdgeBinding
    }
}
