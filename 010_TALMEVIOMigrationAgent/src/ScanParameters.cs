using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Util.CAB;

namespace TALMEVIO.Migration.Agent;

public class ScanParameters
{
	#region Must Be Set

	/// <summary>
	/// Timeout for printer queries performed over the WAN.
	/// </summary>
	public TimeSpan PrinterQueryTimeout { get; set; } = TimeSpan.FromMinutes(30);
	
	/// <summary>
	/// When true, per-printer detail (e.g., JSON cab) queries are not performed in the bulk Get-Printer query;
	/// the detail data will be set to null.  This option is useful when printer scans are taking very long and
	/// the additional per-printer query is adding to that time, i.e., when the IT department does not perform
	/// regular printer cleaning.
	/// 
	/// Setting this flag to true will result in an unsuccessful scan; it should only be used for manual debugging.
	/// </summary>
	public bool DisableBulkDetailPrinterQuery { get; set; } = false;

	public ScanParameters()
	{
		// Defaults to VPSX templates; callers may override the property after construction.
		AdjustCabNamesForVpsx = CabUtils.GatherPrinterCabsAdjustNamesForVpsx.UseVpsxTemplates;
	}
	public ClientMode Mode { get; set; } = default!;
	public bool ScanTargetProvided { get; set; }
	public WorkstationUser? WorkstationUser { get; set; }
	public IResultsDestination? ResultsDestination { get; set; }
	public CabUtils.GatherPrinterCabsAdjustNamesForVpsx AdjustCabNamesForVpsx { get; set; }
	
	/// <summary>
	/// Controls if all printers found are uploaded, or if the agent should upload
	/// only unknown printers for GUIs who have offline data (with VPSX monitor data).
	/// 
	/// Property specify VPSX printer names known by the GUI's offline data context.
	/// </summary>
	public List<string>? KnownDevices { get; set; }

	#endregion Must Be Set

	#region Utilities

	/// <summary>
	/// The null-forgiving operator hides a null result when WorkstationUser is unset, so callers
	/// must set it before using this or the path helpers.
	/// </summary>
	public string GetFullMachineName() => WorkstationUser?.GetFullWorkstationName()!;
	/// <summary>
	/// Returns null rather than a name when no scan target was provided, so callers can tell "no
	/// target" from a real machine.
	/// </summary>
	public string? GetFullMachineNameIfTargetProvided() => ScanTargetProvided ? GetFullMachineName() : null;
	/// <summary>
	/// Prefixes two backslashes to form a UNC server path, e.g. machine "ws01.corp.local" gives
	/// "\\ws01.corp.local".
	/// </summary>
	public string GetPrintServerPath() => @$"\\" + GetFullMachineName();
	public string? GetPrinterServerPathIfTargetProvided() => ScanTargetProvided ? GetPrintServerPath() : null;

	#endregion Utilities
}
