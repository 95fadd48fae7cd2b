/*
 * Groups a Workstation, a WorkstationUser and a WindowsPrinter in one object with no key of its
 * own.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WorkstationUserPrinter
  {
    public Workstation Workstation { get; set; }

    public WorkstationUser WorkstationUser { get; set; }

    public WindowsPrinter Printer { get; set; }
  }
}
