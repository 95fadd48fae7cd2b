/*
 * Outcome of a local printer change, where Unknown is the zero default.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum LocalPrinterChangeResult
{
    Unknown,
    None,
    PrinterNotFound,
    RequestFailed
}
