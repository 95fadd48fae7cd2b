/*
 * Carries one client action together with its reasons, delay values and the per-printer upgrade
 * mappings that go with it.
 */
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration
{
  public class WorkstationAction
  {
    public PossibleClientActions Action { get; set; }
    public string UpgradeReason { get; set; }
    public string ScanReason { get; set; }
    public int Delay { get; set; }
    public int AskAgainLaterSeconds { get; set; }
    public ICollection<PrinterUpgradeInformation> PrinterUpgradeInformation { get; set; }
  }
}
