using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using ComponentModel = System.ComponentModel;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Valid values to specify in the dmMediaType member of the DEVMODE structure.
/// </summary>
/// <remarks>
/// Note: These values were extracted directly from winspool.h.
/// </remarks>
public enum DevModeDmMediaType
{
    /// <summary>Unspecified</summary>
    [ComponentModel.Description("Unspecified")]
    [ShortDescription("Unk")]
    Unspecified = 0,
    /// <summary>DMMEDIA_STANDARD</summary>
    [ComponentModel.Description("Standard")]
    [ShortDescription("Standard")]
    DMMEDIA_STANDARD = 0x0000_0001,
    /// <summary>DMMEDIA_TRANSPARENCY</summary>
    [ComponentModel.Description("Transparency")]
    [ShortDescription("Trnsprncy")]
    DMMEDIA_TRANSPARENCY = 0x0000_0002,
    /// <summary>DMMEDIA_GLOSSY</summary>
    [ComponentModel.Description("Glossy")]
    [ShortDescription("Glossy")]
    DMMEDIA_GLOSSY = 0x0000_0003
}
