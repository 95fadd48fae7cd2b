namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    /// <summary>
    ///     Defines the factory that constructs the policy components
    /// </summary>
    internal interface IPolicyFactory
    {
        /// <summary>
        ///     Retrieves the policy downloader
        /// </summary>
        /// <returns>The downloader</returns>
        IPolicyDownloader GetDownloader();

        /// <summary>
        ///     Retrieves the policy data
        /// </summary>
        /// <returns>The policy data serializer</returns>
        IPolicyDataSerializer GetDataSerializer();

        /// <summary>
        ///     Retrieves the policy printer commands
        /// </summary>
        /// <returns>The policy printer commands serializer</returns>
        IPolicyCommandsSerializer GetCommandsSerializer();
    }
}
