using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  /// <summary>
  /// Response unit; its error status and index come from the shared PDU fields.
  /// </summary>
  public class Response : PDU
  {
    public Response()
    {
    }

    public override string ToString() => nameof (Response) + "-PDU";

    public override BERIdentifierTag GetTag() => BERIdentifierTag.ResponseTag;
  }
}
