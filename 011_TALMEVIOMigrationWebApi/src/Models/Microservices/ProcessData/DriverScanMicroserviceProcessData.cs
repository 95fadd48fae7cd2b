/*
 * Input for a driver scan: the print servers, the driver repository path, a cap on concurrent
 * server scans, and a unique-configuration opt-out that defaults to false.
 */
using System.Collections.Generic;
using TALMEVIO.Migration.WebApi.Models.Inventory;

namespace TALMEVIO.Migration.WebApi.Models.Microservices.ProcessData;

public class DriverScanMicroserviceProcessData
{
	public ICollection<WindowsPrintServer> Servers { get; set; }

	public string DriverRepositoryPath { get; set; }

	public int MaxConcurrentPrintServerScans { get; set; }

	public bool DisableUniqueDriverConfigurations { get; set; } = false;
}
