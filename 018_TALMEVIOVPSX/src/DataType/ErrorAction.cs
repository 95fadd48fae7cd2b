using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// Filter error action stored as a nullable VpsxFilterErrorAction, with the print server's ERRACTN
/// text as its wire code.
/// </summary>
public class ErrorAction
{
  /// <summary>
  /// The same words the filter's error action directive uses. Unknown has no code, so it is never
  /// sent.
  /// </summary>
  public static readonly SortedDictionary<VpsxFilterErrorAction, string> ValueMap = new SortedDictionary<VpsxFilterErrorAction, string>()
  {
    { VpsxFilterErrorAction.Delete, "DELETE" },
    { VpsxFilterErrorAction.Stop, "STOP" },
    { VpsxFilterErrorAction.Hold, "HOLD" }
  };

  public VpsxFilterErrorAction? Value { get; set; }

  /// <summary>
  /// Null or empty text gives an instance without a Value; any other code the map does not hold
  /// gives Unknown.
  /// </summary>
  public static ErrorAction FromString(string input)
  {
    if (string.IsNullOrEmpty(input))
      return new ErrorAction();
    return new ErrorAction()
    {
      Value = ErrorAction.ValueMap.Where(x => string.Equals(x.Value, input, StringComparison.OrdinalIgnoreCase)).Select(x => new VpsxFilterErrorAction?(x.Key)).FirstOrDefault() ?? VpsxFilterErrorAction.Unknown
    };
  }

  public override string ToString()
  {
    VpsxFilterErrorAction? value = this.Value;
    return !value.HasValue ? (string) null : ErrorAction.ValueMap.GetValueOrDefault(value.Value);
  }
}
