namespace TALMEVIO.Migration.WebApi.Models.Net;

/// <summary>
/// All supported values of a snmp version.
/// </summary>
public enum SnmpVersion
{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>SNMP version 1.</summary>
    V1 = 1,
    /// <summary>SNMP version 2c.</summary>
    V2c = 2,
    /// <summary>SNMP version 3.</summary>
    V3 = 3,
}

/// <summary>
/// All supported values of a snmp authentication protocol.
/// </summary>
public enum SnmpAuthenticationProtocol
{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>No Authentication Protocol protocol</summary>
    None = 1,
    /// <summary>Message Digest 5 protocol.</summary>
    MD5 = 2,
    /// <summary>Secure Hash Algorithm protocol.</summary>
    SHA = 3,
}

/// <summary>
/// All supported values of a snmp privacy protocol.
/// </summary>
public enum SnmpPrivacyProtocol

{
    /// <summary>Unknown type exception.(Default)</summary>
    Unknown = 0,
    /// <summary>No privacy protocol.</summary>
    None = 1,
    /// <summary>Data Encryption Standard protocol.</summary>
    DES = 2,
    /// <summary>Triple Data Encryption Standard protocol.</summary>
    TripleDES = 3,
    /// <summary>Advanced Encryption Standard 128 bit protocol.</summary>
    AES128 = 4,
    /// <summary>Advanced Encryption Standard 192 bit protocol.</summary>
    AES192 = 5,
    /// <summary>Advanced Encryption Standard protocol.</summary>
    AES256 = 6,
}
