/*
 * Network scan input that adds SNMP and detail-scan concurrency caps, a per-range address limit
 * and the ranges, which start as an empty list rather than null.
 */
using System.Collections.Generic;
using TALMEVIO.Migration.WebApi.Models.Net;
using TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options;

namespace TALMEVIO.Migration.WebApi.Models.Microservices.ProcessData;

public class NetworkScanMicroserviceProcessData : NetworkPrinterScanOptions
{
	public int MaxConcurrentSnmpScans { get; set; }

	public int MaxConcurrentPrinterDetailScans { get; set; }

	public ulong MaxIpAddressesPerRange { get; set; }

	public ICollection<IpRange> IpRanges { get; set; } = new List<IpRange>();
}
