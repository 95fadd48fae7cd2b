/*
 * Adds three string values, CN, DN and Contact, to the WindowsPrinter model.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class ActiveDirectoryPrinter : WindowsPrinter
{
    public string CN { get; set; }

    public string DN { get; set; }

    public string Contact { get; set; }
}
