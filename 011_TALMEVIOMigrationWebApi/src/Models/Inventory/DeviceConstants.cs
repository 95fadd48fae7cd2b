namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Devmode color options.
/// </summary>
public enum DeviceColor
{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>Monochrome printing.</summary>
    Monochrome = 1,
    /// <summary>Color printing.</summary>
    Color = 2,
}

/// <summary>
/// Devmode duplex options.
/// </summary>
public enum DeviceDuplex
{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>DMDUP_SIMPLEX - single-sided printing</summary>
    Simplex = 1,
    /// <summary>DMDUP_VERTICAL - vertical double-sided printing, "Portrait"</summary>
    Vertical = 2,
    /// <summary>DMDUP_HORIZONTAL - horizontal double-sided printing, "Landscape"</summary>
    Horizontal = 3
}

/// <summary>
/// Devmode orientation options.
/// </summary>
public enum DeviceOrientation
{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>DMORIENT_PORTRAIT - vertical</summary>
    Portrait = 1,
    /// <summary>DMORIENT_LANDSCAPE - horizontal</summary>
    Landscape = 2,
}
