/*
 * Filter criteria for staged drivers. The nullable flags can be left unset. InstallPlatform,
 * DefaultProtocol and State are plain strings rather than their enum types. IncludeMappedDrivers
 * is a non-nullable bool, so it defaults to false.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
    public class StagedWindowsDriverFilter
    {
        public string Manufacturer { get; set; }
        public string DriverName { get; set; }
        public string OptionsName { get; set; }
        public string InstallPlatform { get; set; }
        public string DefaultProtocol { get; set; }
        public bool? IsWindows2000Supported { get; set; }
        public bool? IsWindowsXpSupported { get; set; }
        public bool? IsWindows2003Supported { get; set; }
        public bool? IsWindowsVistaSupported { get; set; }
        public bool? IsWindows7Supported { get; set; }
        public bool? IsWindows8Supported { get; set; }
        public bool? IsDefaultConfiguration { get; set; }
        public string State { get; set; }
        public string VPSID { get; set; }
        public bool IncludeMappedDrivers { get; set; }
    }
}
