using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using ComponentModel = System.ComponentModel;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Valid values for the dmDefaultSource member in a DEVMODE structure.
/// </summary>
/// <remarks>
/// Note: These values were extracted directly from winspool.h.
/// </remarks>
public enum DevModeDmDefaultSource : short
{
    /// <summary>Unspecified</summary>
    [ComponentModel.Description("Unspecified")]
    [ShortDescription("Unk")]
    Unspecified = 0,
    /// <summary>DMBIN_UPPER</summary>
    [ComponentModel.Description("Upper Bin")]
    [ShortDescription("Upper")]
    DMBIN_UPPER = 1,
    /// <summary>DMBIN_LOWER</summary>
    [ComponentModel.Description("Lower Bin")]
    [ShortDescription("Lower")]
    DMBIN_LOWER = 2,
    /// <summary>DMBIN_MIDDLE</summary>
    [ComponentModel.Description("Middle Bin")]
    [ShortDescription("Middle")]
    DMBIN_MIDDLE = 3,
    /// <summary>DMBIN_MANUAL</summary>
    [ComponentModel.Description("Manual Feed")]
    [ShortDescription("Manual")]
    DMBIN_MANUAL = 4,
    /// <summary>DMBIN_ENVELOPE</summary>
    [ComponentModel.Description("Envelope")]
    [ShortDescription("Envelope")]
    DMBIN_ENVELOPE = 5,
    /// <summary>DMBIN_ENVMANUAL</summary>
    [ComponentModel.Description("Envelope Manual Feed")]
    [ShortDescription("EnvManual")]
    DMBIN_ENVMANUAL = 6,
    /// <summary>DMBIN_AUTO</summary>
    [ComponentModel.Description("Automatic")]
    [ShortDescription("Auto")]
    DMBIN_AUTO = 7,
    /// <summary>DMBIN_TRACTOR</summary>
    [ComponentModel.Description("Tractor Feeder")]
    [ShortDescription("Tractor")]
    DMBIN_TRACTOR = 8,
    /// <summary>DMBIN_SMALLFMT</summary>
    [ComponentModel.Description("Small Paper Bin")]
    [ShortDescription("Small")]
    DMBIN_SMALLFMT = 9,
    /// <summary>DMBIN_LARGEFMT</summary>
    [ComponentModel.Description("Large Paper Bin")]
    [ShortDescription("Large")]
    DMBIN_LARGEFMT = 10,
    /// <summary>DMBIN_LARGECAPACITY</summary>
    [ComponentModel.Description("Large Capacity Feeder")]
    [ShortDescription("LrgFeeder")]
    DMBIN_LARGECAPACITY = 11,
    /// <summary>DMBIN_CASSETTE</summary>
    [ComponentModel.Description("Cassette")]
    [ShortDescription("Cassette")]
    DMBIN_CASSETTE = 14,
    /// <summary>DMBIN_FORMSOURCE</summary>
    [ComponentModel.Description("Automatically Select")]
    [ShortDescription("Auto")]
    DMBIN_FORMSOURCE = 15
}
