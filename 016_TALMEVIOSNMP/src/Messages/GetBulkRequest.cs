/*
 * Bulk PDU whose encoded identifier comes from GetBulkRequestTag. The element layout and decode
 * checks all come from BulkPDU.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class GetBulkRequest : BulkPDU
  {
    public const int TAG_GET_BULK_REQUEST = 5;

    public GetBulkRequest()
    {
    }

    public GetBulkRequest(int reqId_, params OID[] oids_)
      : base(reqId_, oids_)
    {
    }

    public override string ToString() => nameof (GetBulkRequest) + "-PDU";

    public override BERIdentifierTag GetTag() => BERIdentifierTag.GetBulkRequestTag;
  }
}
