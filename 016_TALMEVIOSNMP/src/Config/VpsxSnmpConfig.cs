/*
 * Turns flat number and string settings into an SNMP_Config. Version 2 gives a V2c community
 * config, version 3 gives a USM config, and every other number gives a V1 community config. For
 * version 3, protocol names are matched without regard to case and secrets are parsed by their
 * type letters. A chosen protocol with a missing passphrase raises ArgumentException before the
 * USMConfig is built.
 */
using System;
using System.Text;

namespace TALMEVIO.SNMP.Config
{
    public class VpsxSnmpConfig
    {
        public int SnmpVersion { get; set; }
        public string SnmpCommunity { get; set; }
        // V3 --
        public string SnmpReadUser { get; set; }
        public string SnmpAuthProtocol { get; set; }
        public string SnmpAuthType { get; set; }
        public string SnmpAuthPassword { get; set; }
        public string SnmpPrivacyProtocol { get; set; }
        public string SnmpPrivacyType { get; set; }
        public string SnmpPrivacyPassword { get; set; }
        public string SnmpContext { get; set; }

        // --
        public SNMP_Config ToSnmpConfig()
        {
            switch (this.SnmpVersion)
            {
                case 2:
                    return new CommunityBasedConfig(Version.V2c, this.SnmpCommunity);
                case 3:
                    return this.ToSnmpV3Config();
                default:
                    return new CommunityBasedConfig(Version.V1, this.SnmpCommunity);
            }
        }

        // --
        private USMConfig ToSnmpV3Config()
        {
            // A missing user name becomes an empty byte array, not null.
            var userName = string.IsNullOrEmpty(this.SnmpReadUser) ? new byte[0] : Encoding.UTF8.GetBytes(this.SnmpReadUser);

            // -

            var auth_protocol = this.GetAuthProtocol();
            var auth_secret = ParseSecret(this.SnmpAuthType, this.SnmpAuthPassword);

            // A secret given with protocol None is still passed on; only a chosen protocol without
            // a passphrase fails.
            if (auth_protocol != AuthenticationProtocol.None && auth_secret == null) 
            { 
                throw new ArgumentException("No authentication passphrase specified");
            }

            // -

            var priv_protocol = this.GetPrivacyProtocol();
            var priv_secret = ParseSecret(this.SnmpPrivacyType, this.SnmpPrivacyPassword);

            if (priv_protocol != PrivacyProtocol.None
             && priv_secret == null)
            {
                throw new ArgumentException("No privacy passphrase specified");
            }

            // -
            return new USMConfig(userName,
                                 auth_protocol,
                                 auth_secret?.Key,
                                 priv_protocol,
                                 priv_secret?.Key,
                                 auth_secret?.IsPreLocalized ?? false,
                                 priv_secret?.IsPreLocalized ?? false)
            {
                ContextName = (string.IsNullOrEmpty(this.SnmpContext) ? null : System.Text.Encoding.UTF8.GetBytes(this.SnmpContext))
            };
        }

        // --
        private AuthenticationProtocol GetAuthProtocol()
        {
            // Unrecognized or null names map to None rather than failing. E.g. "sha1" gives SHA1,
            // but "SHA" gives None.
            switch(this.SnmpAuthProtocol?.ToUpperInvariant())
            {
                case "MD5": return AuthenticationProtocol.MD5;
                case "SHA1": return AuthenticationProtocol.SHA1;
                case "SHA2-256": return AuthenticationProtocol.SHA256;
                case "SHA2-512":return AuthenticationProtocol.SHA512;
                default: return AuthenticationProtocol.None;
            }
        }

        // --
        private PrivacyProtocol GetPrivacyProtocol()
        {
            // As with authentication, "aes128" gives AES128 while "AES" gives None.
            switch (this.SnmpPrivacyProtocol?.ToUpperInvariant())
            {
                case "DES": return PrivacyProtocol.DES;
                case "AES128": return PrivacyProtocol.AES128;
                case "AES256": return PrivacyProtocol.AES256;
                default: return PrivacyProtocol.None;
            }
        }

        // -
        private sealed class SnmpSecret
        {
            public byte[] Key { get; set; }
            public bool IsPreLocalized { get; set; }
        }

        // --
        private static SnmpSecret ParseSecret(string type, string password)
        {
            // An empty password yields no secret, which the caller treats as an error only when a
            // protocol is set.
            if (string.IsNullOrEmpty(password))
            {
                return null;
            }

            switch (type?.ToUpperInvariant())
            {
                // "h" or "H" reads the password as hex key bytes that are not pre-localized. "K"
                // also reads hex but marks the key as pre-localized. Any other type, including
                // null, uses the password's own UTF-8 bytes.
                case "H":
                    return new SnmpSecret {
                        Key = ParseHexString(password)
                    }; 
                case "K":
                    return new SnmpSecret {
                        Key = ParseHexString(password),
                        IsPreLocalized = true  
                    }; 
                default:
                    return new SnmpSecret {
                        Key = System.Text.Encoding.UTF8.GetBytes(password),
                        IsPreLocalized = false
                    };
            }
        }

        // --
        private static byte[] ParseHexString(string hex)
        {
            // Odd lengths are rejected first with ArgumentException. Convert.FromHexString then
            // accepts either letter case, e.g. "0a1B" gives 0x0A 0x1B, and throws FormatException
            // on non-hex characters.
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("Hex string is not even length");
            }

            return Convert.FromHexString(hex);
        }

        // --
    }
}
