
/*
 * Describes a secure-print release event: the releasing user and device, the target printer's
 * connection settings, and the jobs released, each given by device id and global id.
 */
namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class SecurePrintJobReleaseEvent
{
    public string? Id { get; set; }
    public string? DeviceId { get; set; }
    public string? User { get; set; }
    public string? ClientId { get; set; }
    public string? PersonalQ { get; set; }
    public string? Printer { get; set; }
    public string? Server { get; set; }
    public string? PrinterHost { get; set; }
    public int PrinterPort { get; set; }
    public string? CommType { get; set; }
    public string? RemoteQueue { get; set; }
    public string? TcpFamily { get; set; }
    public int PrinterOpts { get; set; }
    public int WinOpts { get; set; }
    public int TcpOpts { get; set; }
    public int SslOpts { get; set; }
    public int TcpCto { get; set; }
    public int TcpMrd { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new event has zero jobs rather than null.
    /// </summary>
    public ICollection<SecurePrintReleasedJob> Jobs { get; set; } = new List<SecurePrintReleasedJob>();
    public bool PrintKeep { get; set; }
    /// <summary>
    /// Plain DateTime without an offset, unlike the DateTimeOffset values in PrintJob.
    /// </summary>
    public DateTime TimeReceived { get; set; }
    public bool SendPeriodicStatus { get; set; }
    /// <summary>
    /// SnmpInfo and OverridingAttrs stay null unless set.
    /// </summary>
    public SecureReleaseSnmpInfo? SnmpInfo { get; set; }
    public SecureReleaseOverridingAttributes? OverridingAttrs { get; set; }
}

public class SecurePrintReleasedJob
{
    public string? DeviceId { get; set; }
    public string? GlobalId { get; set; }
}
