/*
 * Represents a community-based SNMP message as a three-element BER sequence of version, community
 * and PDU, read and written through BERCodec. The fields hold the element objects that sit in
 * Values. The version setter changes its Integer32 in place, while the Community and PDU setters
 * replace their object and, once Values is filled, the matching slot. After a decode, CheckValues
 * rebinds the fields to the decoded elements.
 */
using System;

using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.Messages
{
#nullable disable
  public class CommunityBasedMessage : Sequence, ISNMPMessage
  {
    private Integer32 _version = new Integer32(0);
    private OctetString _community = new OctetString("public");
    private Sequence _pdu;

    public Version Version
    {
      get => (Version) this._version.Value;
      set => this._version.Value = (int) value;
    }

    public string Community
    {
      get => this._community.ToString();
      // Replaces the object and, once the values are added, also Values[1], so a change after
      // construction is encoded.
      set
      {
        this._community = new OctetString(value);
        if (this.Values.Count > 1)
          this.Values[1] = this._community;
      }
    }

    public Sequence PDU
    {
      get => this._pdu;
      set
      {
        this._pdu = value;
        if (this.Values.Count > 2)
          this.Values[2] = this._pdu;
      }
    }

    /// <summary>
    /// The properties are set before Values is filled, so their count guards skip the slot updates
    /// and the Add calls below place the new objects.
    /// </summary>
    public CommunityBasedMessage(Version version_, string community_, Sequence pdu_)
    {
      this.Version = version_;
      this.Community = community_;
      this.PDU = pdu_;
      this.Values.Add(this._version);
      this.Values.Add(this._community);
      this.Values.Add(this.PDU);
    }

    public CommunityBasedMessage()
    {
      // The PDU slot holds null until PDU is assigned or a read fills it.
      this.Values.Add(this._version);
      this.Values.Add(this._community);
      this.Values.Add(this.PDU);
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count < 3)
        throw new PDUFormatException("Incomplete SNMP message");
      this._version = this.CastValue<Integer32>(0, "SNMP version");
      this._community = this.CastValue<OctetString>(1, "SNMP community");
      // Going through the PDU setter keeps the field and Values[2] pointing at the same decoded
      // sequence.
      this.PDU = this.CastValue<Sequence>(2, "SNMP PDU");
    }

    public void Read(byte[] buffer_) => BERCodec.Read((IBERValue) this, buffer_);

    /// <summary>
    /// Encodes the whole message starting at offset 0 of the given buffer.
    /// </summary>
    public int Write(byte[] buffer_) => BERCodec.WriteValue((IBERValue) this, buffer_, 0);
  }
}
