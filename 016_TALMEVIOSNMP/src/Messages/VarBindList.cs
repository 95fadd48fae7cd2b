using System.Collections.Generic;
using System.Linq;
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  /// <summary>
  /// The variable bindings of a PDU: a sequence of VarBind.
  /// </summary>
  public class VarBindList : Sequence
  {
    public List<VarBind> Variables { get; private set; } = new List<VarBind>();

    /// <summary>
    /// Request form: each OID is bound to Null.
    /// </summary>
    public VarBindList(OID[] oids_)
    {
      foreach (OID oid in oids_ ?? new OID[0])
        this.Variables.Add(new VarBind(oid, (IBERValue) new Null()));
      this.PrepareValues();
    }

    /// <summary>
    /// Built from a decoded sequence whose entries must all be variable bindings.
    /// </summary>
    public VarBindList(Sequence seq_)
    {
      this.Values.AddRange((IEnumerable<IBERValue>) seq_.Values);
      this.CheckValues();
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      this.Variables = new List<VarBind>();
      for (int i = 0; i < this.Values.Count; i++)
        this.Variables.Add(new VarBind(this.CastValue<Sequence>(i, "VarBind " + i)));
    }

    protected override void PrepareValues()
    {
      base.PrepareValues();
      this.Values.Clear();
      this.Values.AddRange((IEnumerable<IBERValue>) this.Variables);
    }

    /// <summary>
    /// Tells whether a binding names oid_ or an instance below it (a report names
    /// usmStatsUnknownEngineIDs.0 for usmStatsUnknownEngineIDs).
    /// </summary>
    public bool Contains(OID oid_) => this.Variables.Any(v => oid_.Equals(v.OID) || oid_.IsDescendant(v.OID));
  }
}
