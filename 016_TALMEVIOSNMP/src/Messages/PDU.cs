/*
 * Base for the standard SNMP PDUs: a four-element BER sequence of request id, error status, error
 * index and variable-binding list. Subclasses supply only their tag and display name. The integer
 * fields are the element objects registered in Values, so their setters change the encoded values
 * in place. The list is a plain auto-property and needs SetValues after replacement.
 */
using System;
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class PDU : Sequence
  {
    private Integer32 _requestId = new Integer32();
    private Integer32 _errorStatus = new Integer32();
    private Integer32 _errorIndex = new Integer32();

    public int RequestId
    {
      get => this._requestId.Value;
      set => this._requestId.Value = value;
    }

    public ErrorStatus ErrorStatus
    {
      get
      {
        // A raw status with no matching ErrorStatus member reads back as GeneralError, while the
        // stored integer keeps its original value.
        return Enum.IsDefined(typeof (ErrorStatus), (object) this._errorStatus.Value) ? (ErrorStatus) this._errorStatus.Value : ErrorStatus.GeneralError;
      }
      set => this._errorStatus.Value = (int) value;
    }

    public int ErrorIndex
    {
      get => this._errorIndex.Value;
      set => this._errorIndex.Value = value;
    }

    /// <summary>
    /// Assigning a new list does not touch Values[3]; call SetValues afterwards so the new list is
    /// encoded.
    /// </summary>
    public VarBindList VarBindList { get; set; }

    /// <summary>
    /// Rebuilds Values from the current fields in the fixed order, for example after VarBindList
    /// was replaced.
    /// </summary>
    public void SetValues()
    {
      this.Values.Clear();
      this.Values.Add(this._requestId);
      this.Values.Add(this._errorStatus);
      this.Values.Add(this._errorIndex);
      this.Values.Add(this.VarBindList);
    }

    protected PDU()
    {
      this.VarBindList = new VarBindList(Array.Empty<OID>());
      this.Values.Add(this._requestId);
      this.Values.Add(this._errorStatus);
      this.Values.Add(this._errorIndex);
      this.Values.Add(this.VarBindList);
    }

    protected PDU(int reqId_, params OID[] oids_)
    {
      this._requestId.Value = reqId_;
      this.VarBindList = new VarBindList(oids_);
      this.Values.Add(this._requestId);
      this.Values.Add(this._errorStatus);
      this.Values.Add(this._errorIndex);
      this.Values.Add(this.VarBindList);
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count < 4)
        throw new InvalidOperationException("Did not find all expected values in PDU sequence");
      this._requestId = this.CastValue<Integer32>(0, "PDU requestID");
      this._errorStatus = this.CastValue<Integer32>(1, "PDU errorStatus");
      this._errorIndex = this.CastValue<Integer32>(2, "PDU errorIndex");
      // The decoded fourth element is a plain Sequence. It is wrapped and written back to slot 3
      // so Values and VarBindList stay the same object.
      this.VarBindList = new VarBindList(this.CastValue<Sequence>(3, "PDU VarBindList"));
      this.Values[3] = this.VarBindList;
    }
  }
}
