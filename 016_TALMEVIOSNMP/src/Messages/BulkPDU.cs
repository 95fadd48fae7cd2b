/*
 * Models a bulk-request PDU as a four-element BER sequence: request id, non-repeaters,
 * max-repetitions and variable-binding list, in that order. The constructors create the element
 * objects and register them in Values, so the integer property setters change the encoded values
 * in place. After a decode, CheckValues rebinds the fields to the decoded elements and wraps the
 * raw fourth sequence in a VarBindList.
 */
using System;

using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class BulkPDU : Sequence
  {
    private Integer32 _requestId = new Integer32();
    private Integer32 _nonRepeaters = new Integer32();
    private Integer32 _maxRepetitions = new Integer32();
    private VarBindList _varBindList;

    public int RequestId
    {
      get => this._requestId.Value;
      set => this._requestId.Value = value;
    }

    public int NonRepeaters
    {
      get => this._nonRepeaters.Value;
      set => this._nonRepeaters.Value = value;
    }

    public int MaxRepetitions
    {
      get => this._maxRepetitions.Value;
      set => this._maxRepetitions.Value = value;
    }

    public VarBindList VarBindList => this._varBindList;

    protected BulkPDU()
    {
      this._varBindList = new VarBindList(Array.Empty<OID>());
      this.Values.Add(this._requestId);
      this.Values.Add(this._nonRepeaters);
      this.Values.Add(this._maxRepetitions);
      this.Values.Add(this._varBindList);
    }

    /// <summary>
    /// Only the request id and OIDs are set here; non-repeaters and max-repetitions keep their
    /// Integer32 defaults until set through the properties.
    /// </summary>
    protected BulkPDU(int reqId_, params OID[] oids_)
    {
      this._requestId.Value = reqId_;
      this._varBindList = new VarBindList(oids_);
      this.Values.Add(this._requestId);
      this.Values.Add(this._nonRepeaters);
      this.Values.Add(this._maxRepetitions);
      this.Values.Add(this._varBindList);
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      // Elements beyond the fourth are tolerated and ignored; only slots 0 to 3 are bound.
      if (this.Values.Count < 4)
        throw new InvalidOperationException("Did not find all expected values in PDU sequence");
      this._requestId = this.Values[0] as Integer32;
      if (this._requestId == null)
        throw new InvalidOperationException("Invalid type for request ID in PDU sequence");
      this._nonRepeaters = this.Values[1] as Integer32;
      if (this._nonRepeaters == null)
        throw new InvalidOperationException("Invalid type for error status in PDU sequence");
      this._maxRepetitions = this.Values[2] as Integer32;
      if (this._maxRepetitions == null)
        throw new InvalidOperationException("Invalid type for error index in PDU sequence");
      // The decoded fourth element is a plain Sequence. Wrapping it and writing it back to slot 3
      // makes Values and the VarBindList property the same object for later reads and re-encoding.
      Sequence sequence = this.Values[3] as Sequence;
      if (sequence == null)
        throw new InvalidOperationException("Invalid type for var bind list in PDU sequence");
      this._varBindList = new VarBindList(sequence);
      this.Values[3] = this._varBindList;
    }
  }
}
