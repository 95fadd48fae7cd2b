/*
 * LPR settings, used for both LPR and DirectLPR: a 20-second connect timeout, 30-second send and
 * receive timeouts, and three behavior flags off by default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class LPRConfiguration
{
    public TimeSpan ConnectionTimeout { get; set; } = TimeSpan.FromSeconds(20);
    public TimeSpan SendTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public bool SendZeroDataLength { get; set; }
    public bool UseStandardClientPort { get; set; }
    public bool SendDataFileFirst { get; set; }
}
