/*
 * Optional driver search criteria: three text fields and a nullable ExcludeStaged flag.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class WindowsDriverFilter
{
    public string Manufacturer { get; set; }

    public string DriverName { get; set; }

    public string Environment { get; set; }

    public bool? ExcludeStaged { get; set; }
}
