using TALMEVIO.Migration.WebApi.Models.Net;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    public class IpRangeScanOptions : NetworkPrinterScanOptions, IServiceTaskOptions, IValidatableObject
    {
        /// <summary>
        /// Gets or sets the list of all inline IP ranges to scan for printers.
        /// </summary>
        public IList<IpRange> IpRanges { get; set; } = new List<IpRange>();

        /// <summary>
        /// Gets or sets the list of IP range identifiers in the database to scan for printers.
        /// </summary>
        public IList<int> IpRangeIds { get; set; } = new List<int>();

        /// <summary>
        /// Validates the ip range scan options.
        /// </summary>
        /// <param name="validationContext"></param>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            var ret = new List<ValidationResult>();

            // At least one of the two lists must hold an entry; a null list counts as empty.
            if ((IpRanges == null || IpRanges.Count == 0) &&
                (IpRangeIds == null || IpRangeIds.Count == 0))
            {
                ret.Add(new ValidationResult("IpRanges and IpRangeIds were not specified", new[]
                {
                    nameof(IpRanges),
                    nameof(IpRangeIds)
                }));
            }

            for (int i = 0; i < (IpRanges?.Count ?? 0); i++)
            {
                // Copied into a local because the deferred Select below reads it after the loop.
                var entryIndex = i;
                var range = IpRanges[i];
                var results = range.Validate(validationContext);
                if (results.All(r => r == ValidationResult.Success))
                    continue;

                // Member names are prefixed with the entry index, so a bad Start in the third
                // range reports as "IpRanges[2].Start".
                ret.AddRange(results.Select(r => new ValidationResult(r.ErrorMessage,
                    r.MemberNames.Any() ?
                        r.MemberNames.Select(mn => $"{nameof(IpRanges)}[{entryIndex}].{mn}") :
                        new[] { $"{nameof(IpRanges)}[{entryIndex}]" })));
            }

            // A single Success entry stands for no errors.
            if (ret.Count == 0)
                ret.Add(ValidationResult.Success);

            return ret;
        }
    }

    public static class IpRangeScanOptionsExtensions
    {
        /// <summary>
        /// Adds inline ranges and stored range ids; duplicates are counted twice and a null options
        /// gives 0.
        /// </summary>
        public static int GetIpRangeCount(this IpRangeScanOptions options)
          => (options?.IpRanges?.Count ?? 0) + (options?.IpRangeIds?.Count ?? 0);
    }
}
