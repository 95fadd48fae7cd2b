/*
 * Contract for a security model that sends a PDU sequence over a given transport and
 * asynchronously returns a sequence.
 */
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.Transport;
using System.Threading.Tasks;

namespace TALMEVIO.SNMP.SecurityModels {
  public interface ISecurityModel {
    Task<Sequence> SendPDU(ITransport transport_, Sequence pdu_);
  }

}
