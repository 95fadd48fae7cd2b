/*
 * Base settings for every SNMP configuration: a transport that defaults to a new UDP config, an
 * uncancelled token, and a security model that each subclass creates.
 */
using System.Threading;

using TALMEVIO.SNMP.SecurityModels;

namespace TALMEVIO.SNMP.Config
{
#nullable disable
  public abstract class SNMP_Config
  {
    public ITransportConfig TransportConfig { get; set; } = (ITransportConfig) new UDPTransportConfig();

    public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

    protected SNMP_Config()
    {
    }

    public abstract ISecurityModel CreateSecurityModel();
  }
}
