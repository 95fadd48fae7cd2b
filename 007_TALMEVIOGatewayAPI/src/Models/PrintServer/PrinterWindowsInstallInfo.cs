using TALMEVIO.VPSX;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

/// <summary>
/// A structure that is being used to submit printer and drivers attributes across
/// the VPSX API methods. Not all submitted values are used at each requests.
/// </summary>
public class PrinterWindowsInstallInfo : PrinterInstallInfo
{
    #region VPSX Windows driver-specific attributes
    /// <summary>
    /// Driver-related members are added to the base install info; the base members are still
    /// present on every instance of this type.
    /// </summary>
    public string? DriverName { get; set; }
    public string? DriverOptionsName { get; set; }
    public string? DriverIndexKey { get; set; }
    public string? DriverCabFile { get; set; }
    public string? DriverInfFile { get; set; }
    public string? DriverInfVersion { get; set; }
    public VpsxDriverOptions? DriverOptions { get; set; }
    public int UploadLcid { get; set; }
    public string? UploadLanguage { get; set; }
    public int PaperSizePreference { get; set; }
    public string? ColorPreference { get; set; }
    public string? DuplexPreference { get; set; }
    public string? OrientationPreference { get; set; }
    #endregion
}
