/*
 * Holds the settings for a community-based SNMP session: a protocol version and a community string
 * that defaults to "public". It turns them into a CommunityModel built from this config.
 */
using TALMEVIO.SNMP.SecurityModels;

namespace TALMEVIO.SNMP.Config
{
#nullable disable
  public class CommunityBasedConfig : SNMP_Config
  {
    public Version Version { get; set; }

    public string Community { get; set; } = "public";

    public CommunityBasedConfig()
    {
    }

    public CommunityBasedConfig(string community_) => this.Community = community_;

    public CommunityBasedConfig(Version version_, string community_)
    {
      this.Version = version_;
      this.Community = community_;
    }

    public override ISecurityModel CreateSecurityModel() => (ISecurityModel) new CommunityModel(this);
  }
}
