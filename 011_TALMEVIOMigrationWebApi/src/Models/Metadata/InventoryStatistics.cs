/*
 * Counters for an inventory summary. Network printers and print drivers are each counted by
 * unstaged, importing, imported and failed state, alongside running, completed and scheduled
 * environment scans.
 */
namespace TALMEVIO.Migration.WebApi.Models.Metadata;

public class InventoryStatistics
{
	public int NetworkPrintersUnstaged { get; set; }

	public int NetworkPrintersImporting { get; set; }

	public int NetworkPrintersImported { get; set; }

	public int NetworkPrintersImportFailed { get; set; }

	public int PrintDriversUnstaged { get; set; }

	public int PrintDriversImporting { get; set; }

	public int PrintDriversImported { get; set; }

	public int PrintDriversImportFailed { get; set; }

	public int PrintEnvironmentScansRunning { get; set; }

	public int PrintEnvironmentScansCompleted { get; set; }

	public int PrintEnvironmentScansScheduled { get; set; }
}
