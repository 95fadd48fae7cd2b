namespace TALMEVIO.Licenses
{
    /// <summary>
    /// A Trapped licence stops product usage but still allows a graceful shutdown.
    /// </summary>
    public enum ProductLicenseType
    {
        /// <summary>
        /// Denotes a license that prevents product usage, but shuts down gracefully. Commonly used when a license has expired.
        /// </summary>
        Trapped,

        /// <summary>
        /// Denotes a license that allows full product operation.
        /// </summary>
        Licensed
    }
}
