/*
 * Represents an SNMPv3 message as a four-element BER sequence: version 3, global data, security
 * parameters carried as an octet string, and either a plaintext scoped PDU or an encrypted octet
 * string. On decode, CheckValues replaces slots 1 to 3 with typed wrappers and chooses the last
 * slot's form from the encrypted bit of a one-byte flags field. PrepareValues refreshes slot 2
 * from SecurityParameters.Octets, because each security-parameter setter reassigns that object.
 */
using System;

using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages.V3
{
#nullable disable
  public class SNMPv3Message : Sequence, ISNMPMessage
  {
    private Integer32 _version = new Integer32(3);
    private ScopedPDU _scopedPDU = new ScopedPDU();
    private OctetString _encryptedPDU;

    public Version Version => Version.V3;

    public GlobalData GlobalData { get; private set; } = new GlobalData();

    public SecurityParameters SecurityParameters { get; private set; } = new SecurityParameters();

    /// <summary>
    /// Null is ignored and leaves slot 3 unchanged. ScopedPDU and EncryptedPDU both write slot 3,
    /// so the one assigned last is what gets encoded.
    /// </summary>
    public ScopedPDU ScopedPDU
    {
      get => this._scopedPDU;
      set
      {
        if (value == null)
          return;
        this._scopedPDU = value;
        this.Values[3] = this._scopedPDU;
      }
    }

    public OctetString EncryptedPDU
    {
      get => this._encryptedPDU;
      set
      {
        if (value == null)
          return;
        this._encryptedPDU = value;
        this.Values[3] = this._encryptedPDU;
      }
    }

    /// <summary>
    /// Goes through ScopedPDU, which keeps its earlier instance when a message is decoded in
    /// encrypted form.
    /// </summary>
    public Sequence PDU
    {
      get => this.ScopedPDU.PDU;
      set => this.ScopedPDU.PDU = value;
    }

    public SNMPv3Message()
    {
      this.Values.Add(this._version);
      this.Values.Add(this.GlobalData);
      this.Values.Add(this.SecurityParameters.Octets);
      this.Values.Add(this.ScopedPDU);
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count < 4)
        throw new ArgumentException("Incomplete SNMPv3 message");
      this._version = this.CastValue<Integer32>(0, "SNMP version");
      Sequence sequence = this.CastValue<Sequence>(1, "SNMPv3 MsgGlobalData");
      OctetString octets = this.CastValue<OctetString>(2, "SNMPv3 MsgSecurityParameters");
      // GlobalData's constructor takes over and checks the elements; putting it back in slot 1
      // keeps Values and the property in step.
      this.GlobalData = new GlobalData(sequence);
      this.Values[1] = this.GlobalData;
      this.SecurityParameters = new SecurityParameters(octets);
      this.Values[2] = (IBERValue) octets;
      // For example, flags byte 0x03 has bit 2 set, so slot 3 must be an octet string. A byte of
      // 0x01, or a flags field longer than one byte, takes the plaintext branch.
      if (this.GlobalData.MsgFlags.Length == 1 && ((int) this.GlobalData.MsgFlags[0] & 2) == 2)
      {
        this.EncryptedPDU = this.CastValue<OctetString>(3, "SNMPv3 EncryptedPDU");
        this.Values[3] = this.EncryptedPDU;
      }
      else
      {
        Sequence seq_ = this.CastValue<Sequence>(3, "SNMPv3 ScopedPDU");
        this.ScopedPDU = new ScopedPDU(seq_);
        this.Values[3] = this.ScopedPDU;
      }
    }

    protected override void PrepareValues()
    {
      base.PrepareValues();
      // Octets may have been reassigned by a setter since construction, so the current object is
      // placed in slot 2 before encoding.
      this.Values[2] = this.SecurityParameters.Octets;
    }

    public int Write(byte[] buffer_) => TALMEVIO.SNMP.BER.BERCodec.WriteValue((IBERValue) this, buffer_, 0);

    public void Read(byte[] buffer_)
    {
      BERCodec.Read((IBERValue) this, buffer_);
    }
  }
}
