using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    /// <summary>
    /// A comparer between two <see cref="LocalVpsxPrinterMapping"/> instances, based on their local printer name.
    /// </summary>
    /// <remarks>
    /// All other members are ignored for this comparison, <b>even the VPSX URL.</b>
    /// </remarks>
    public class LocalPrinterNameComparer : IEqualityComparer<LocalVpsxPrinterMapping>
    {
        /// <summary>
        /// Returns a value indicating whether two printer objects are equal based on their local printer names.
        /// </summary>
        /// <param name="p1">The first printer object.</param>
        /// <param name="p2">The second printer object.</param>
        /// <returns>
        /// <c>true</c> if the printer objects are equal; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals( LocalVpsxPrinterMapping p1, LocalVpsxPrinterMapping p2 )
        {
            // Same reference, or both null, counts as equal.
            if (ReferenceEquals( p1, p2))
            {
                return true;
            }

            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }
            // Exact ordinal, case-sensitive name match; a null name equals only another null name.
            return p1.LocalPrinterName == p2.LocalPrinterName;
        }

        /// <summary>
        /// Returns a hash code for the specified <see cref="LocalVpsxPrinterMapping"/> object.
        /// </summary>
        /// <param name="p">The object for which to retrieve a hash code.</param>
        /// <returns>
        /// The hash code of the local printer name of <paramref name="p"/>.
        /// If <paramref name="p"/> is <c>null</c>, zero is returned.
        /// </returns>
        public int GetHashCode( [DisallowNull] LocalVpsxPrinterMapping p )
        {
            // Returns 0 for null even though the parameter says null is not allowed, so it stays
            // in line with Equals.
            if (p == null)
            {
                return 0;
            }

            // Throws if LocalPrinterName is null, unlike Equals, which accepts null names.
            return p.LocalPrinterName.GetHashCode();
        }
    }
}
