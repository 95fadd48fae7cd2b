/*
 * A server status record: ID, numeric status with a flags word, version, release, fix and mod
 * parts, init time, description, message and spool space.
 */
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX;

public class VPS : VPSXObject
{
    public string? ID { get; set; }
    public int Status { get; set; }
    public uint StatusFlags { get; set; }
    public int Version { get; set; }
    public float Release { get; set; }
    public int Fix { get; set; }
    public string? Mod { get; set; }
    public DateTime InitTime { get; set; }
    public string? Description { get; set; }
    public string? Message { get; set; }
    public double SpoolSpace { get; set; }
}
