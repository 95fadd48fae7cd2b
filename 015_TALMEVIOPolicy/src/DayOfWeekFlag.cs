using System;

namespace TALMEVIO.Policy
{
    /// <summary>
    /// Day of week, in flag form so multiple bits can be set
    /// </summary>
    [Flags]
    public enum DayOfWeekFlag
    {
        /// <summary>
        /// Not a valid DoW
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Sunday
        /// </summary>
        SUNDAY = 1 << 0,
        /// <summary>
        /// Monday
        /// </summary>
        MONDAY = 1 << 1,
        /// <summary>
        /// Thuesday
        /// </summary>
        TUESDAY = 1 << 2,
        /// <summary>
        /// Wednesday
        /// </summary>
        WEDNESDAY = 1 << 3,
        /// <summary>
        /// Thursday
        /// </summary>
        THURSDAY = 1 << 4,
        /// <summary>
        /// Friday
        /// </summary>
        FRIDAY = 1 << 5,
        /// <summary>
        /// Saturday
        /// </summary>
        SATURDAY = 1 << 6
    }
}
