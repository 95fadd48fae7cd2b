/*
 * Options for creating staged drivers. They carry the same-named settings that StagedWindowsDriver
 * stores. Accepted languages arrive here as single strings, not lists.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
    public class StagedWindowsDriverCreationOptions
    {
        public string VPSID { get; set; }
        public string VpsxIppUri { get; set; }
        public DriverDefaultProtocol DefaultProtocol { get; set; }
        public bool IsWindows2000Supported { get; set; }
        public bool IsWindowsXpSupported { get; set; }
        public bool IsWindows2003Supported { get; set; }
        public bool IsWindowsVistaSupported { get; set; }
        public bool IsWindows7Supported { get; set; }
        public bool IsWindows8Supported { get; set; }
        public string LanguageTagsToAccept { get; set; }
        public string LanguageLCIDsToAccept { get; set; }
        /// <summary>
        /// Whether driver configs are imported along with the driver.
        /// </summary>
        public bool ImportDriverConfigs { get; set; }
    }
}
