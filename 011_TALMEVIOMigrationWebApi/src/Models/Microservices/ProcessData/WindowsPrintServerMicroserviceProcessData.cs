/*
 * Print server scan input; bulk detail queries stay enabled and the printer query timeout is 30
 * minutes unless changed.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.Migration.WebApi.Models.Inventory;

namespace TALMEVIO.Migration.WebApi.Models.Microservices.ProcessData;

public class WindowsPrintServerMicroserviceProcessData
{
	public ICollection<WindowsPrintServer> Servers { get; set; }

	public int MaxConcurrentPrintServerScans { get; set; }

	public bool DisableBulkDetailPrinterQuery { get; set; } = false;

	public TimeSpan PrinterQueryTimeout { get; set; } = TimeSpan.FromMinutes(30.0);
}
