using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

/// <summary>
/// All supported values of a staged printer state.
/// </summary>
/// <remarks>
/// Workflow for a staged printer is: a new staged printer is added any time printers are imported from a source
/// (eg a VPSX Excel file, an invoice, or scan data). When the driver is ready to import or install printers, it
/// changes the staged printer state to importing; on successful completion of the creation of the actual printer,
/// (including adding the shared printer name to the shares table), the driver will change the state of the staged
/// printer to import-successful.
/// </remarks>
public enum StagedPrinterState
{
    /// <summary>Staged printer is awaiting import. (Default)</summary>
    [EnumMember(Value="awaiting-import")]
    AwaitingImport,
    /// <summary>Staged printer import in progress by driver.</summary>
    [EnumMember(Value="importing")]
    Importing,
    /// <summary>Staged printer successfully imported by driver.</summary>
    [EnumMember(Value="import-successful")]
    ImportSuccessful,
    /// <summary>Staged printer import failed.</summary>
    [EnumMember(Value="import-failed")]
    ImportFailed
}

/// <summary>
/// All supported values of a staged printer type.
/// </summary>
public enum StagedPrinterTypes
{
    /// <summary>Include all printers.(Default)</summary>
    [EnumMember(Value="all-printers")]
    AllPrinters,
    /// <summary>Include only Windows printers.</summary>
    [EnumMember(Value="windows-printers-only")]
    WindowsPrinterOnly,
    /// <summary>Include only network printers.</summary>
    [EnumMember(Value="network-printers-only")]
    NetworkPrintersOnly
}

/// <summary>
/// Describes how Windows printers are to be included.
/// </summary>
public enum StagedPrinterWindowsPrinterMode
{
    /// <summary>Include only the first Windows printer encountered, skip any additional Windows printers. (Default).</summary>
    [EnumMember(Value="first-windows-printer")]
    UseFirstWindowsPrinter,
    /// <summary>Include each unique share name, regardless of driver, skipping identically-named printers after the first encountered. Note that this may result in failed migration of a significant number of printers if subtle differences in drivers or driver configurations for a given printer share name are erased.</summary>
    [EnumMember(Value="each-unique-name")]
    UseEachUniqueName,
    /// <summary>Include each combination of unique share name, driver, and driver configuration. Note that this may result in multiple duplicates of the same printer, especially on servers that may have multiple driver configurations that appear essentially identical.</summary>
    [EnumMember(Value="each-unique-driver-config")]
    UseEachUniqueDriverConfig
}
