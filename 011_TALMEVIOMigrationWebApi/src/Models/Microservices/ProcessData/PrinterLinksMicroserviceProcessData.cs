/*
 * Carries only the concurrency cap for printer detail scans.
 */
namespace TALMEVIO.Migration.WebApi.Models.Microservices.ProcessData;

public class PrinterLinksMicroserviceProcessData
{
	public int MaxConcurrentPrinterDetailScans { get; set; }
}
