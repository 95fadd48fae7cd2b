/*
 * Converts gateway SNMP settings into a VpsxSnmpConfig. It returns null when the settings are
 * absent or disabled, community-based settings for versions below 3, and user-based security
 * settings copied from V3 otherwise.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.SNMP.Config;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

public static class SecureReleaseSnmpInfoExtensions
{
    public static VpsxSnmpConfig? ToSnmpConfig(this SecureReleaseSnmpInfo? info)
    {
        if (info is not { Enabled: true })
        {
            return null;
        }

        if (info.Version < 3)
        {
            // Versions 1 and 2 need only a community string, which falls back to "public" when V1
            // or its community is null.
            return new VpsxSnmpConfig
            {
                SnmpVersion = info.Version,
                SnmpCommunity = info.V1?.Community ?? "public"
            };
        }

        return new VpsxSnmpConfig
        {
            SnmpVersion = info.Version,
            SnmpReadUser = info.V3.ReadUser,
            SnmpAuthType = info.V3.AuthType,
            SnmpAuthProtocol = info.V3.AuthProtocol,
            SnmpAuthPassword = info.V3.AuthPassword,
            SnmpPrivacyType = info.V3.PrivacyType,
            SnmpPrivacyProtocol = info.V3.PrivacyProtocol,
            SnmpPrivacyPassword = info.V3.PrivacyPassword,
            SnmpContext = info.V3.Context
        };
    }
}
