using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  /// <summary>
  /// A variable binding: the sequence of an OID and its value (Null in a request).
  /// </summary>
  public class VarBind : Sequence
  {
    public OID OID { get; set; }

    public IBERValue Value { get; set; }

    public VarBind(OID oid_, IBERValue value_)
    {
      this.OID = oid_;
      this.Value = value_;
      this.PrepareValues();
    }

    /// <summary>
    /// Built from a decoded sequence; anything but an OID followed by a value throws.
    /// </summary>
    public VarBind(Sequence seq_)
    {
      this.Values.AddRange((System.Collections.Generic.IEnumerable<IBERValue>) seq_.Values);
      this.CheckValues();
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count != 2)
        throw new PDUFormatException("VarBind must hold 2 values, but holds {0}", this.Values.Count);
      this.OID = this.CastValue<OID>(0, "VarBind name");
      this.Value = this.Values[1];
    }

    /// <summary>
    /// The properties may be replaced (a responder fills in values), so the entries are
    /// refreshed from them before writing.
    /// </summary>
    protected override void PrepareValues()
    {
      base.PrepareValues();
      this.Values.Clear();
      this.Values.Add(this.OID);
      this.Values.Add(this.Value);
    }

    public override string ToString() => $"{this.OID} = {this.Value}";
  }
}
