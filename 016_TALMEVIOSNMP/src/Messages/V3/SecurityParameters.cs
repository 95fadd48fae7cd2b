/*
 * Keeps SNMPv3 security parameters as a six-element BER sequence and mirrors it in Octets, the
 * octet-string form placed in the message. Every setter updates the sequence and then
 * re-serialises it, so Octets is reassigned after each change. Holders of the old object must
 * re-read it, as SNMPv3Message.PrepareValues does. Construction either builds defaults (empty
 * strings, zero boots and time) or parses given octets and binds the six fields in order.
 */
using System;

using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.Messages.V3
{
#nullable disable
  public class SecurityParameters
  {
    /// <summary>
    /// The element order is fixed: engine id, boots, time, user name, authentication parameters,
    /// privacy parameters. The setters address slots by these indexes.
    /// </summary>
    private Sequence _sequence = new Sequence();
    private OctetString _authoritativeEngineID = new OctetString();
    private Integer32 _authoritativeEngineBoots = new Integer32(0);
    private Integer32 _authoritativeEngineTime = new Integer32(0);
    private OctetString _userName = new OctetString();
    private OctetString _authenticationParameters = new OctetString();
    private OctetString _privacyParameters = new OctetString();

    public byte[] AuthoritativeEngineID
    {
      get => this._authoritativeEngineID.Bytes;
      set
      {
        this._authoritativeEngineID = new OctetString(value);
        this._sequence.Values[0] = this._authoritativeEngineID;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    public int AuthoritativeEngineBoots
    {
      get => this._authoritativeEngineBoots.Value;
      set
      {
        // Boots and time change the shared Integer32 in place, so only re-serialisation is needed,
        // with no slot update.
        this._authoritativeEngineBoots.Value = value;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    public int AuthoritativeEngineTime
    {
      get => this._authoritativeEngineTime.Value;
      set
      {
        this._authoritativeEngineTime.Value = value;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    public byte[] UserName
    {
      get => this._userName.Bytes;
      set
      {
        this._userName = new OctetString(value);
        this._sequence.Values[3] = this._userName;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    public byte[] AuthenticationParameters
    {
      get => this._authenticationParameters.Bytes;
      set
      {
        // Each setter re-encodes the whole sequence; setting three parameters in a row serialises
        // it three times.
        this._authenticationParameters = new OctetString(value);
        this._sequence.Values[4] = this._authenticationParameters;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    public byte[] PrivacyParameters
    {
      get => this._privacyParameters.Bytes;
      set
      {
        this._privacyParameters = new OctetString(value);
        this._sequence.Values[5] = this._privacyParameters;
        this.Octets = this._sequence.ToOctetString();
      }
    }

    /// <summary>
    /// Replaced by every setter rather than changed in place, so a reference taken earlier can be
    /// stale.
    /// </summary>
    public OctetString Octets { get; private set; } = new OctetString();

    public SecurityParameters()
    {
      this._sequence.Values.Add(this._authoritativeEngineID);
      this._sequence.Values.Add(this._authoritativeEngineBoots);
      this._sequence.Values.Add(this._authoritativeEngineTime);
      this._sequence.Values.Add(this._userName);
      this._sequence.Values.Add(this._authenticationParameters);
      this._sequence.Values.Add(this._privacyParameters);
      this.Octets = this._sequence.ToOctetString();
    }

    /// <summary>
    /// Keeps the given octets as Octets until a setter runs. The Sequence parsed from them is then
    /// checked and bound.
    /// </summary>
    public SecurityParameters(OctetString octets_)
    {
      this.Octets = octets_;
      this._sequence = new Sequence(this.Octets);
      this.CheckValues();
    }

    private void CheckValues()
    {
      // Throws ArgumentException when there are fewer than six elements; any extra elements stay
      // in the sequence but are not bound.
      if (this._sequence.Values.Count < 6)
        throw new ArgumentException("Incomplete SNMPv3 MsgSecurityParameters sequence");
      this._authoritativeEngineID = this._sequence.CastValue<OctetString>(0, "SNMPv3 msgAuthoritativeEngineID");
      this._authoritativeEngineBoots = this._sequence.CastValue<Integer32>(1, "SNMPv3 msgAuthoritativeEngineBoots");
      this._authoritativeEngineTime = this._sequence.CastValue<Integer32>(2, "SNMPv3 msgAuthoritativeEngineTime");
      this._userName = this._sequence.CastValue<OctetString>(3, "SNMPv3 msgUserName");
      this._authenticationParameters = this._sequence.CastValue<OctetString>(4, "SNMPv3 msgAuthenticationParameters");
      this._privacyParameters = this._sequence.CastValue<OctetString>(5, "SNMPv3 msgPrivacyParameters");
    }
  }
}
