/*
 * Stored IP range that adds an int key, which defaults to 0 and is exported under ID but not
 * required for import.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TALMEVIO.Migration.WebApi.Models.Net;

public class StoredIpRange : IpRange
{
    [Key]
    [CsvField("ID", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = false)]
    public int Id { get; set; } = 0;

    [CsvSample]
    public static new List<StoredIpRange> GetCsvSampleData()
    {
        // Hides the base sample method and copies its ranges into StoredIpRange objects, leaving
        // Id at 0.
        return IpRange.GetCsvSampleData().Select(s => new StoredIpRange
        {
            StartIP = s.StartIP,
            StopIP = s.StopIP
        }).ToList();
    }
}
