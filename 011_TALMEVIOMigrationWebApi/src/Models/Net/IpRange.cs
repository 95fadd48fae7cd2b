/*
 * An address range given as start and stop text and exchanged through CSV. Validation parses both
 * ends into an IPAddressRange, which must report itself valid and span fewer than 65535 addresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using TALMEVIO.Migration.WebApi.Validation.Net;
using TALMEVIO.Net;

namespace TALMEVIO.Migration.WebApi.Models.Net;

public class IpRange : IValidatableObject
{
    [CsvField("StartIP", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = true)]
    [IpRangeAddress]
    public string StartIP { get; set; }

    [CsvField("StopIP", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = true)]
    [IpRangeAddress]
    public string StopIP { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        var results = new List<ValidationResult>();

        // IPAddress.Parse throws on text that is not an address instead of adding a validation
        // result.
        var start = IPAddress.Parse(StartIP);
        var stop = IPAddress.Parse(StopIP);
        var range = new IPAddressRange { Start = start, Stop = stop };
        if (!range.Valid)
        {
            results.Add(new ValidationResult("IP Range validation failed: StartIP >= StopIP"));
            return results;
        }

        var count = range.ToAddressList().Count();
        if (count >= ushort.MaxValue) results.Add(new ValidationResult($"IP Range validation failed: range >= max allowed # of IPs ({ushort.MaxValue})"));

        // The returned list is never empty: without errors it holds ValidationResult.Success.
        if (results.Count == 0) results.Add(ValidationResult.Success);

        return results;
    }

    /// <summary>
    /// Overwrites both ends unconditionally, including empty or null values.
    /// </summary>
    public void Update(IpRange other)
    {
        StartIP = other.StartIP;
        StopIP = other.StopIP;
    }

    [CsvSample]
    public static List<IpRange> GetCsvSampleData()
    {
        var list = new List<IpRange>
        {
            new IpRange { StartIP = "10.0.0.1", StopIP = "10.0.1.255" },
            new IpRange { StartIP = "192.168.1.1", StopIP = "192.168.1.255" }
        };

        return list;
    }
}

public static class IpRangeExtensions
{
    public static IPAddressRange ToIpAddressRange(this IpRange range)
    {
        // Parses both ends the same way Validate does, so unparseable text throws here too.
        return new IPAddressRange { Start = IPAddress.Parse(range.StartIP), Stop = IPAddress.Parse(range.StopIP) };
    }
}
