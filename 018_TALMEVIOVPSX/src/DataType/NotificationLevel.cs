/*
 * Wraps an optional VpsxNotificationLevel and converts it between raw integers, enum member names
 * and human-readable labels. FromInt32 and the implicit conversion build instances, while ToInt32,
 * ToString and ToDisplayString read Value back out, each returning null when Value is unset.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.VPSX.DataType;

public class NotificationLevel : TALMEVIO.VPSX.DataType.Base.IDisplayableValue, TALMEVIO.VPSX.DataType.Base.IIntergerValue
{
  /// <summary>
  /// ToDisplayString looks its labels up here, so a Value with no entry in this map makes that
  /// method throw KeyNotFoundException.
  /// </summary>
  public static readonly Dictionary<VpsxNotificationLevel, string> NotificationLevelValuesMap = new Dictionary<VpsxNotificationLevel, string>()
  {
    {
      VpsxNotificationLevel.InterventionRequired,
      "Intervention required"
    },
    {
      VpsxNotificationLevel.Errors,
      "Errors"
    },
    {
      VpsxNotificationLevel.PrintCompletion,
      "Print completion"
    },
    {
      VpsxNotificationLevel.StatusChanges,
      "Status changes"
    },
    {
      VpsxNotificationLevel.AllEvents,
      "All events"
    }
  };

  public VpsxNotificationLevel? Value { get; set; }

  public static implicit operator NotificationLevel(VpsxNotificationLevel input)
  {
    return new NotificationLevel()
    {
      Value = new VpsxNotificationLevel?(input)
    };
  }

  /// <summary>
  /// A null input and an integer that Enum.IsDefined rejects both give an instance with no Value,
  /// so an unknown code is dropped without raising an error.
  /// </summary>
  public static NotificationLevel FromInt32(int? input)
  {
    if (!input.HasValue)
      return new NotificationLevel();
    VpsxNotificationLevel? notificationLevelValue = NotificationLevel.ToNotificationLevelValue(input.Value);
    return !notificationLevelValue.HasValue ? new NotificationLevel() : new NotificationLevel()
    {
      Value = new VpsxNotificationLevel?(notificationLevelValue.Value)
    };
  }

  public static VpsxNotificationLevel? ToNotificationLevelValue(int value)
  {
    return !Enum.IsDefined(typeof (VpsxNotificationLevel), (object) value) ? new VpsxNotificationLevel?() : new VpsxNotificationLevel?((VpsxNotificationLevel) value);
  }

  public string ToDisplayString()
  {
    VpsxNotificationLevel? value = this.Value;
    return !value.HasValue ? (string) null : NotificationLevel.NotificationLevelValuesMap[value.Value];
  }

  public int? ToInt32()
  {
    VpsxNotificationLevel? value = this.Value;
    // Boxing the nullable gives the boxed enum, and Convert turns that into its underlying
    // integer.
    return !value.HasValue ? new int?() : new int?(Convert.ToInt32((object) value, System.Globalization.CultureInfo.InvariantCulture));
  }

  public override string ToString()
  {
    VpsxNotificationLevel? value = this.Value;
    return !value.HasValue ? (string) null : Enum.GetName(((object) value.Value).GetType(), (object) value.Value);
  }
}
