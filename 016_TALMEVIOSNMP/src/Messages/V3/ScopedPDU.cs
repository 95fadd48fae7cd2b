/*
 * Represents an SNMPv3 scoped PDU as a three-element BER sequence of context engine id, context
 * name and inner PDU. Each setter replaces both its field and its slot in Values so the encoded
 * form follows. The Sequence constructor takes a decoded sequence's elements and binds them
 * through CheckValues, which throws ArgumentException when fewer than three are present.
 */
using System;

using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages.V3
{
#nullable disable
  public class ScopedPDU : Sequence
  {
    private OctetString _contextEngineID = new OctetString();
    private OctetString _contextName = new OctetString();
    private Sequence _pdu = new Sequence();

    public byte[] ContextEngineID
    {
      get => this._contextEngineID.Bytes;
      set
      {
        this._contextEngineID = new OctetString(value);
        this.Values[0] = this._contextEngineID;
      }
    }

    public byte[] ContextName
    {
      get => this._contextName.Bytes;
      set
      {
        this._contextName = new OctetString(value);
        this.Values[1] = this._contextName;
      }
    }

    public Sequence PDU
    {
      get => this._pdu;
      set
      {
        this._pdu = value;
        // Any Sequence is accepted here, such as a GetRequest or a Response; no tag is checked.
        this.Values[2] = this._pdu;
      }
    }

    public ScopedPDU()
    {
      this.Values.Add(this._contextEngineID);
      this.Values.Add(this._contextName);
      this.Values.Add(this._pdu);
    }

    public ScopedPDU(Sequence seq_)
    {
      this.Values.AddRange((System.Collections.Generic.IEnumerable<IBERValue>) seq_.Values);
      this.CheckValues();
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count < 3)
        throw new ArgumentException("Incomplete Scoped PDU");
      this._contextEngineID = this.CastValue<OctetString>(0, "SNMPv3 contextEngineID");
      this._contextName = this.CastValue<OctetString>(1, "SNMPv3 contextName");
      // The inner PDU is kept as the decoded Sequence, without conversion to a typed PDU class.
      this._pdu = this.CastValue<Sequence>(2, "SNMPv3 msgData");
    }
  }
}
