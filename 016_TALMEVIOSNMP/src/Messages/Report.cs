using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  /// <summary>
  /// Report unit, decoded with the common PDU layout.
  /// </summary>
  public class Report : PDU
  {
    public Report()
    {
    }

    public override string ToString() => "Report-PDU";

    public override BERIdentifierTag GetTag() => BERIdentifierTag.ReportTag;
  }
}
