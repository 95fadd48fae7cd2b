/*
 * A license key entry: index, name, platform, message, type, product identifiers, expiration, and
 * the counters Count, Available, Used and Licensed. All are plain settable properties with no
 * checks between the counters.
 */
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX;

public class VPSKey : VPSXObject
{
    public int Index { get; set; }
    public string Name { get; set; }
    public string Platform { get; set; }
    public string Message { get; set; }
    public string Type { get; set; }
    public int Count { get; set; }
    public DateTime Expiration { get; set; }
    public int Available { get; set; }
    public int Used { get; set; }
    public int Licensed { get; set; }
    public string ProdId { get; set; }
    public int ProdNum { get; set; }
    public int MigrationWarning { get; set; }
}
