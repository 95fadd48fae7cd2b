using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// Encryption device stored as a nullable VpsxEncryptionDeviceType, with the print server's EDEVICE
/// text as its wire code.
/// </summary>
public class EncryptionDeviceType
{
  /// <summary>
  /// Unknown has no code, so it is never sent. The queue code is the EDEVICE default that
  /// VpsxQueue also uses.
  /// </summary>
  public static readonly SortedDictionary<VpsxEncryptionDeviceType, string> ValueMap = new SortedDictionary<VpsxEncryptionDeviceType, string>()
  {
    { VpsxEncryptionDeviceType.TALMEVIOQueue, "LRSQUEUE" },
    { VpsxEncryptionDeviceType.HP, "HP" },
    { VpsxEncryptionDeviceType.ISPP, "ISPP" },
    { VpsxEncryptionDeviceType.Lexmark, "LEXMARK" }
  };

  public VpsxEncryptionDeviceType? Value { get; set; }

  /// <summary>
  /// Null or empty text gives an instance without a Value; any other code the map does not hold
  /// gives Unknown.
  /// </summary>
  public static EncryptionDeviceType FromString(string input)
  {
    if (string.IsNullOrEmpty(input))
      return new EncryptionDeviceType();
    return new EncryptionDeviceType()
    {
      Value = EncryptionDeviceType.ValueMap.Where(x => string.Equals(x.Value, input, StringComparison.OrdinalIgnoreCase)).Select(x => new VpsxEncryptionDeviceType?(x.Key)).FirstOrDefault() ?? VpsxEncryptionDeviceType.Unknown
    };
  }

  public override string ToString()
  {
    VpsxEncryptionDeviceType? value = this.Value;
    return !value.HasValue ? (string) null : EncryptionDeviceType.ValueMap.GetValueOrDefault(value.Value);
  }
}
