using System;

namespace TALMEVIO.Policy.Extensions
{
  /// <summary>
  /// Static extensions class for DateTime.
  /// </summary>
  public static class DateTimeExtensions
  {
    /// <summary>
    /// Retrieves a <see cref="DayOfWeekFlag"/> enum representing the current day of week. 
    /// </summary>
    /// <param name="dt_">The <see cref="DateTime"/> object to retrive the DayOfWeekFlag from.</param>
    /// <returns>A DayOfWeekFlag enum for the current day of week.</returns>
    public static DayOfWeekFlag GetDayOfWeek(this DateTime dt_)
    {
      // Maps the platform DayOfWeek to the flags enum so days can be combined in a rule.
      switch (dt_.DayOfWeek)
      {
        case DayOfWeek.Sunday:
          return DayOfWeekFlag.SUNDAY;
        case DayOfWeek.Monday:
          return DayOfWeekFlag.MONDAY;
        case DayOfWeek.Tuesday:
          return DayOfWeekFlag.TUESDAY;
        case DayOfWeek.Wednesday:
          return DayOfWeekFlag.WEDNESDAY;
        case DayOfWeek.Thursday:
          return DayOfWeekFlag.THURSDAY;
        case DayOfWeek.Friday:
          return DayOfWeekFlag.FRIDAY;
        case DayOfWeek.Saturday:
          return DayOfWeekFlag.SATURDAY;
        default:
          // NONE is returned only for a DayOfWeek value outside the seven defined days.
          return DayOfWeekFlag.NONE;
      }
    }
  }
}
