using System;
using System.Management;
using System.Runtime.Versioning;

namespace TALMEVIO.WMI
{
    /// <summary>
    /// Base of the WMI snapshot classes: which machine was asked, and when.
    /// </summary>
    public abstract class WmiBase
    {
        /// <summary>
        /// The machine the query ran against.
        /// </summary>
        public string SystemName { get; set; } = string.Empty;

        /// <summary>
        /// UTC time of the query; every item from one query carries the same value.
        /// </summary>
        public DateTime QueryTime { get; set; }

        /// <summary>
        /// Gives the value as T, or the default of T when it is null or of another type. WMI
        /// reports datetimes as DMTF strings, so those are converted when T is DateTime.
        /// </summary>
        [SupportedOSPlatform("windows")]
        protected static T? TryCast<T>(object value)
        {
            if (value is T typed)
                return typed;

            if (typeof(T) == typeof(DateTime) && value is string dmtf)
            {
                try
                {
                    return (T)(object)ManagementDateTimeConverter.ToDateTime(dmtf);
                }
                catch (ArgumentException)
                {
                    return default;
                }
            }

            return default;
        }
    }
}
