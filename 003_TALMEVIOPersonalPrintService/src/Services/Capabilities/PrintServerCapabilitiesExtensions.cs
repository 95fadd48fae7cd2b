namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    public static class PrintServerCapabilitiesExtensions
    {
        /// <summary>
        /// True when the print server reports the feature (names as in the gateway's
        /// SupportedFeature constants, e.g. "sortJobs").
        /// </summary>
        public static async Task<bool> IsSupported(this IPrintServerCapabilities capabilities, string feature)
        {
            var features = await capabilities.GetSupportedFeaturesAsync();
            return features?.Contains(feature) is true;
        }
    }
}
