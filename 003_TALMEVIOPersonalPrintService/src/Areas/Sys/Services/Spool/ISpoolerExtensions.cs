/*
 * Wrappers for reading the spooler's relative uptime in seconds.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public static class ISpoolerExtensions
    {
        /// <summary>
        /// Passing no time makes the spooler measure against its current local time.
        /// </summary>
        public static int GetRelativeUpTimeFromNow(this ISpooler spooler)
        {
            return spooler.GetRelativeUpTime();
        }

        /// <summary>
        /// Returns false with upTime 0 when no time is given; otherwise fills upTime from the
        /// spooler and returns true.
        /// </summary>
        public static bool TryGetRelativeUpTime(
            this ISpooler spooler,
            DateTimeOffset? time,
            out int upTime)

        {
            upTime = 0;

            if (time != null)
            {
                upTime = spooler.GetRelativeUpTime(time.Value);

                return true;
            }

            return false;
        }
    }
}
