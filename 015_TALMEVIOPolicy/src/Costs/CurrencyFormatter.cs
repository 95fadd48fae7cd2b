using System;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.Policy.Costs
{
    /// <summary>
    /// Formats cost amounts with the currency format of a culture that uses the given ISO code.
    /// </summary>
    public class CurrencyFormatter
    {
        /// <summary>
        /// Formats using an ISO currency symbol, where USD is "United States Dollar", EUR is "Euro", etc.
        /// </summary>
        public static string FormatByISOCurrencySumbol(double amount_, string iso_)
        {
            if (String.IsNullOrEmpty(iso_))
            {
                // Default to USD
                iso_ = "USD";
            }

            // Find a culture with that ISO currency symbol
            var culture = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Where(c => IsCurrencyUsedByRegion(iso_, c.LCID))
                .FirstOrDefault();

            if (culture == null)
            {
                // With no match, the current culture's currency symbol is used, which may differ
                // from the ISO code given.
                return String.Format("{0:C}", amount_);
            }

            return String.Format(culture, "{0:C}", amount_);
        }

        private static bool IsCurrencyUsedByRegion(string currency, int lcid)
        {
            // 0x1000 is the LCID given to custom and unknown cultures; RegionInfo cannot be built
            // from it.
            if (lcid == 0x1000)
            {
                // "Invalid Culture ID", cannot make a RegionInfo from this culture
                return false;
            }

            try
            {
                // Make a RegionInfo from the culture and compare the currency symbol
                var ri = new RegionInfo(lcid);
                return currency.Equals(ri.ISOCurrencySymbol, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Some cultures are incompatible with RegionInfo
                return false;
            }
        }
    };
}
