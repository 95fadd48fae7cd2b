/*
 * Holds SNMPv3 header data as a four-element BER sequence: message id, maximum size (1492 by
 * default), a flags octet string (one zero byte by default) and a security model number. It is
 * built either empty with defaults or from a decoded Sequence, whose elements are taken over and
 * type-checked. MsgFlagsEnum gives the bit meanings within the flags byte.
 */
using System;

using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages.V3
{
#nullable disable
  public class GlobalData : Sequence
  {
    private Integer32 _msgID = new Integer32(0);
    private Integer32 _msgMaxSize = new Integer32(1492);
    /// <summary>
    /// A single zero byte, so no flag bits are set.
    /// </summary>
    private OctetString _msgFlags = new OctetString(new byte[1]);
    private Integer32 _msgSecurityModel = new Integer32(0);

    public int MsgID
    {
      get => this._msgID.Value;
      set => this._msgID.Value = value;
    }

    public int MsgMaxSize
    {
      get => this._msgMaxSize.Value;
      set => this._msgMaxSize.Value = value;
    }

    public byte[] MsgFlags
    {
      get => this._msgFlags.Bytes;
      set
      {
        // The other setters mutate their Integer32 in place, but this one makes a new OctetString,
        // so slot 2 must be replaced too.
        this._msgFlags = new OctetString(value);
        this.Values[2] = this._msgFlags;
      }
    }

    public int MsgSecurityModel
    {
      get => this._msgSecurityModel.Value;
      set => this._msgSecurityModel.Value = value;
    }

    public GlobalData()
    {
      this.Values.Add(this._msgID);
      this.Values.Add(this._msgMaxSize);
      this.Values.Add(this._msgFlags);
      this.Values.Add(this._msgSecurityModel);
    }

    public GlobalData(Sequence other_)
    {
      // Takes the decoded sequence's elements, then binds them. It throws ArgumentException if
      // there are fewer than four elements or any has the wrong type.
      this.Values.AddRange((System.Collections.Generic.IEnumerable<IBERValue>) other_.Values);
      this.CheckValues();
    }

    protected override void CheckValues()
    {
      base.CheckValues();
      if (this.Values.Count < 4)
        throw new ArgumentException("Incomplete SNMPv3 message global data");
      // All four are cast before any null check, so the error names the first bad field in the
      // order msgID, maxSize, flags, model.
      this._msgID = this.Values[0] as Integer32;
      this._msgMaxSize = this.Values[1] as Integer32;
      this._msgFlags = this.Values[2] as OctetString;
      this._msgSecurityModel = this.Values[3] as Integer32;
      if (this._msgID == null)
        throw new ArgumentException("Invalid data type for SNMPv3 msgGlobalData.msgID");
      if (this._msgMaxSize == null)
        throw new ArgumentException("Invalid data type for SNMPv3 msgGlobalData.msgMaxSize");
      if (this._msgFlags == null)
        throw new ArgumentException("Invalid data type for SNMPv3 msgGlobalData.msgFlags");
      if (this._msgSecurityModel == null)
        throw new ArgumentException("Invalid data type for SNMPv3 msgGlobalData.msgSecurityModel");
    }

    /// <summary>
    /// Bit values within the one-byte flags field; for example, Authenticated together with
    /// Encrypted gives 3.
    /// </summary>
    [Flags]
    public enum MsgFlagsEnum
    {
      None = 0,
      Authenticated = 1,
      Encrypted = 2,
      Reportable = 4,
    }
  }
}
