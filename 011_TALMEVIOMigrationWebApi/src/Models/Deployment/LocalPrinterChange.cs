/*
 * Carries one local printer change request and its outcome, with success derived from the stored
 * fields rather than set directly.
 */
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  public class LocalPrinterChange
  {
    [OSPrinterName]
    public string PrinterName { get; set; }

    public string Requestor { get; set; }

    public bool IsAdministrator { get; set; }

    /// <summary>
    /// True only when Error is None and IsRemoved is true, so a fresh instance (IsRemoved false,
    /// Error None) reports false.
    /// </summary>
    public bool IsSuccessful => Error == LocalPrinterChangeResult.None && IsRemoved;

    public bool IsRemoved { get; set; } = false;

    public string HowRemoved { get; set; }

    public LocalPrinterChangeResult Error { get; set; } = LocalPrinterChangeResult.None;
  }
}
