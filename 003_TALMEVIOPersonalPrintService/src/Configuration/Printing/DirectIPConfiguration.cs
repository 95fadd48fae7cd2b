/*
 * Direct IP printing settings: 30-second connect and send timeouts and an 8192-byte buffer by
 * default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class DirectIPConfiguration
{
    public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public TimeSpan SendTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public int BufferSize { get; set; } = 8192;
}
