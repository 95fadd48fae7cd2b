using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// Communications type stored as a nullable CommunicationsTypeValue, with the print server's
/// COMMTYPE text as its wire code.
/// </summary>
public class CommunicationsType
{
  /// <summary>
  /// Wire codes must stay unique, since ToCommunicationsTypeValue looks up the key by its code.
  /// </summary>
  public static readonly SortedDictionary<CommunicationsTypeValue, string> ValueMap = new SortedDictionary<CommunicationsTypeValue, string>()
  {
    { CommunicationsTypeValue.None, "NONE" },
    { CommunicationsTypeValue.TCPIP_LPD, "TCPIP/LPD" },
    { CommunicationsTypeValue.TCPIP_SOCK, "TCPIP/SOCK" },
    { CommunicationsTypeValue.TCPIP_PJL, "TCPIP/PJL" },
    { CommunicationsTypeValue.TCPIP_IPP, "TCPIP/IPP" },
    { CommunicationsTypeValue.TCPIP_LRSQ, "TCPIP/LRSQ" },
    { CommunicationsTypeValue.TCPIP_SECURE, "TCPIP/SECURE" },
    { CommunicationsTypeValue.TCPIP_MAIL, "TCPIP/MAIL" },
    { CommunicationsTypeValue.TCPIP_ZPL, "TCPIP/ZPL" },
    { CommunicationsTypeValue.TCPIP_COT, "TCPIP/COT" },
    { CommunicationsTypeValue.PersonalQ, "PERSONALQ" }
  };

  public CommunicationsTypeValue? Value { get; set; }

  /// <summary>
  /// Null, empty or unknown codes give an instance without a Value.
  /// </summary>
  public static CommunicationsType FromString(string input)
  {
    return new CommunicationsType()
    {
      Value = CommunicationsType.ToCommunicationsTypeValue(input)
    };
  }

  /// <summary>
  /// The code is matched ignoring case, so "tcpip/ipp" gives TCPIP_IPP.
  /// </summary>
  public static CommunicationsTypeValue? ToCommunicationsTypeValue(string value)
  {
    return CommunicationsType.ValueMap.Where(x => string.Equals(x.Value, value, StringComparison.OrdinalIgnoreCase)).Select(x => new CommunicationsTypeValue?(x.Key)).FirstOrDefault();
  }

  public override string ToString()
  {
    CommunicationsTypeValue? value = this.Value;
    return !value.HasValue ? (string) null : CommunicationsType.ValueMap[value.Value];
  }
}
