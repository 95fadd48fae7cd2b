using TALMEVIO.SNMP.SecurityModels;

namespace TALMEVIO.SNMP.Config
{
#nullable disable
  /// <summary>
  /// Settings for SNMPv3 with the user-based security model (RFC 3414). A passphrase marked as
  /// pre-localized is used directly as the key localized to the agent's engine ID.
  /// </summary>
  public class USMConfig : SNMP_Config
  {
    public byte[] User { get; set; }

    public AuthenticationProtocol AuthProtocol { get; set; }

    public byte[] AuthPassphrase { get; set; }

    public bool AuthIsPreLocalized { get; set; }

    public PrivacyProtocol PrivacyProtocol { get; set; }

    public byte[] PrivPassphrase { get; set; }

    public bool PrivIsPreLocalized { get; set; }

    /// <summary>
    /// Context name to request; null uses the one learned during discovery.
    /// </summary>
    public byte[] ContextName { get; set; }

    /// <summary>
    /// Context name used after the agent refuses the first one; the default context is empty.
    /// </summary>
    public byte[] FallbackContextName { get; set; } = new byte[0];

    public USMConfig(byte[] user_, AuthenticationProtocol auth_, byte[] authPassphrase_, PrivacyProtocol priv_, byte[] privPassphrase_,
      bool authIsPreLocalized_ = false, bool privIsPreLocalized_ = false)
    {
      this.User = user_;
      this.AuthProtocol = auth_;
      this.AuthPassphrase = authPassphrase_;
      this.PrivacyProtocol = priv_;
      this.PrivPassphrase = privPassphrase_;
      this.AuthIsPreLocalized = authIsPreLocalized_;
      this.PrivIsPreLocalized = privIsPreLocalized_;
    }

    public override ISecurityModel CreateSecurityModel() => (ISecurityModel) new UserSecurityModel(this);
  }
}
