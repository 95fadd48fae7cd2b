/*
 * Represents an optional separator setting and converts between its enum value, a one-letter code
 * and an upper-case display word. FromString and ToSeparatorValue look the code up in ValueMap.
 * ToString maps Value back through ValueMap and ToDisplayString through DisplayStringsMap, and
 * both return null when Value is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.VPSX.DataType;

public class Separator : TALMEVIO.VPSX.DataType.Base.IDisplayableValue
{
  public static readonly SortedDictionary<SeparatorValue, string> DisplayStringsMap = new SortedDictionary<SeparatorValue, string>()
  {
    {
      SeparatorValue.None,
      "NONE"
    },
    {
      SeparatorValue.Start,
      "START"
    },
    {
      SeparatorValue.End,
      "END"
    },
    {
      SeparatorValue.Both,
      "BOTH"
    }
  };

  /// <summary>
  /// SortedDictionary keeps entries ordered by enum value, which is the order ToSeparatorValue
  /// scans them in. The codes must stay unique, because only the first matching entry is taken.
  /// </summary>
  public static readonly SortedDictionary<SeparatorValue, string> ValueMap = new SortedDictionary<SeparatorValue, string>()
  {
    {
      SeparatorValue.None,
      "N"
    },
    {
      SeparatorValue.Start,
      "S"
    },
    {
      SeparatorValue.End,
      "E"
    },
    {
      SeparatorValue.Both,
      "B"
    }
  };

  public SeparatorValue? Value { get; set; }

  public static implicit operator Separator(SeparatorValue input)
  {
    return new Separator()
    {
      Value = new SeparatorValue?(input)
    };
  }

  /// <summary>
  /// When ToSeparatorValue returns null, an instance built here has no Value.
  /// </summary>
  public static Separator FromString(string input)
  {
    SeparatorValue? separatorValue = ToSeparatorValue(input);
    return !separatorValue.HasValue ? new Separator() : new Separator()
    {
      Value = new SeparatorValue?(separatorValue.Value)
    };
  }

  public static SeparatorValue? ToSeparatorValue(string value)
  {
    // An unmatched, null or differently cased code gives a default pair with a null code,
    // so the result is null.
    KeyValuePair<SeparatorValue, string> match = Separator.ValueMap.FirstOrDefault<KeyValuePair<SeparatorValue, string>>((Func<KeyValuePair<SeparatorValue, string>, bool>) (x => x.Value == value));
    // For "E" the match is the End pair, so End is returned; for "B" it is the Both pair.
    return match.Value == null ? (SeparatorValue?) null : new SeparatorValue?(match.Key);
  }

  public string ToDisplayString()
  {
    SeparatorValue? value = this.Value;
    // The indexer throws KeyNotFoundException for a Value that has no entry in DisplayStringsMap.
    return !value.HasValue ? (string) null : Separator.DisplayStringsMap[value.Value];
  }

  public override string ToString()
  {
    SeparatorValue? value = this.Value;
    return !value.HasValue ? (string) null : Separator.ValueMap[value.Value];
  }
}
