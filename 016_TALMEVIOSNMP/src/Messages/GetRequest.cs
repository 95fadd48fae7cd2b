/*
 * Standard PDU whose encoded identifier is GetRequestTag. Its layout and decoding are inherited
 * from PDU.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class GetRequest : PDU
  {
    public GetRequest()
    {
    }

    public GetRequest(int id_, params OID[] oids_)
      : base(id_, oids_)
    {
    }

    public override string ToString() => "GetRequest-PDU";

    public override BERIdentifierTag GetTag() => BERIdentifierTag.GetRequestTag;
  }
}
