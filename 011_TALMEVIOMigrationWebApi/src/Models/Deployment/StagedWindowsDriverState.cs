using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

/// <summary>
/// All supported values of a staged Windows driver state.
/// </summary>
/// <remarks>
/// Workflow for a staged Windows driver is: a new staged Windows driver is added any time Windows printers are imported from a source.
/// When the driver is ready to import or install the referenced Windows driver on a QBS instance, it
/// changes the staged Windows driver state to importing; on completion of the import/install, the driver will change
/// the state of the staged Windows driver to import-successful or import-failed.
/// </remarks>
public enum StagedWindowsDriverState
{
    /// <summary>Staged Windows driver is awaiting import. (Default)</summary>
    [EnumMember(Value="awaiting-import")]
    AwaitingImport,
    /// <summary>Staged Windows driver import in progress by driver.</summary>
    [EnumMember(Value="importing")]
    Importing,
    /// <summary>Staged Windows driver successfully imported by driver.</summary>
    [EnumMember(Value="import-successful")]
    ImportSuccessful,
    /// <summary>Staged Windows driver import failed.</summary>
    [EnumMember(Value="import-failed")]
    ImportFailed
}
