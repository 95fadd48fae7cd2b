/*
 * Holds search criteria for staged printers: CommType and State arrive as strings, and Color,
 * Duplex and Staple are nullable so an unset criterion differs from false.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  public class StagedPrinterFilter
  {
    public string PrinterName { get; set; }

    public string PrinterLongName { get; set; }

    public string Address { get; set; }

    public string CommType { get; set; }

    public string Location { get; set; }

    public string Contact { get; set; }

    public string Driver { get; set; }

    public bool? Color { get; set; }

    public bool? Duplex { get; set; }

    public bool? Staple { get; set; }

    public string State { get; set; }

    public string Types { get; set; }
  }
}
