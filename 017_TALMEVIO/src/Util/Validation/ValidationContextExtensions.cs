/*
 * Wraps the context's member name in a one-item array, returning null when no member name is set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public static class ValidationContextExtensions
    {
        public static IEnumerable<string>? GetMemberNames(this ValidationContext context)
        {
            if (context.MemberName is not null)
            {
                return new string[] { context.MemberName };
            }

            return null;
        }
    }
}
