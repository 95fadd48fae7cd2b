/*
 * SNMP settings: an integer Timeout of 10000 and three retries by default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class SnmpConfiguration
{
    public int Timeout { get; set; } = 10000;
    public int MaxRetries { get; set; } = 3;
}
