namespace TALMEVIO.Gateway.API
{
    /// <summary>
    /// SOAP bindings.
    /// </summary>
    public static class MfpApiScope
    {
        /// <summary>
        /// Soap bindings
        /// </summary>
        public const string MfpUser = $"mfp:user";

        /// <summary>
        /// Soap Logon
        /// </summary>
        public const string MfpDevice = $"mfp:device";

        /// <summary>
        /// Soap deploy
        /// </summary>
        public const string MfpDeploy = $"mfp:deploy";

        /// <summary>
        /// Import users via CSV
        /// </summary>
        public const string MfpImportUserCsv = $"mfp:import:user:csv";
    }
}
