using System;

namespace TALMEVIO.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// True once the time is reached or past; null means "never expires" and gives false.
        /// </summary>
        public static bool IsExpired(this DateTimeOffset? expiration_)
        {
            return expiration_.HasValue && expiration_.Value <= DateTimeOffset.UtcNow;
        }
    }
}
