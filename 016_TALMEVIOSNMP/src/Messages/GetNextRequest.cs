/*
 * Standard PDU whose encoded identifier is GetNextRequestTag. Its layout, error fields and
 * decoding come from PDU.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class GetNextRequest : PDU
  {
    public GetNextRequest()
    {
    }

    public GetNextRequest(int id_, params OID[] oids_)
      : base(id_, oids_)
    {
    }

    public override string ToString() => nameof (GetNextRequest) + "-PDU";

    public override BERIdentifierTag GetTag() => BERIdentifierTag.GetNextRequestTag;
  }
}
