/*
 * Holds one WorkstationUser and no other search fields.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration
{
  public class WorkstationActionSearch
  {
    public WorkstationUser WorkstationUser { get; set; }
  }
}
