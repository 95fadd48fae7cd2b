/*
 * Converts between space-separated strings and lists of LCIDs or tags. LCIDs are written as hex
 * with at least four uppercase digits and parsed back as hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Migration.WebApi.Models
{
    public static class DriverLanguageUtils
    {
        /// <summary>
        /// Sentinel returned for a token that does not parse as hex, so ConvertToLCIDList can
        /// filter it out.
        /// </summary>
        private const int InvalidLCID = -1;

        public static IEnumerable<int> ConvertToLCIDList(string val)
        {
            if (String.IsNullOrEmpty(val))
                return new List<int>();

            // The result is lazily evaluated. Empty tokens from repeated spaces fail parsing and
            // are dropped, so "0409  zz" yields only 0x409 (1033).
            return val.Split(' ')
                .Select(ParseLCID)
                .Where(lcid => lcid != InvalidLCID);
        }

        /// <summary>
        /// For example, 1033 becomes "0409". X4 pads to four digits but never truncates longer
        /// values.
        /// </summary>
        public static string ConvertToLCIDString(IEnumerable<int> lcids)
        {
            if (lcids == null)
                return string.Empty;
            else
                return string.Join(" ", lcids.Select(lcid => lcid.ToString("X4")));
        }

        public static IEnumerable<string> ConvertToTagList(string val)
        {
            if (String.IsNullOrEmpty(val))
                return new List<string>();

            // Unlike the LCID list, empty tokens from repeated spaces are kept here.
            return val.Split(' ');
        }

        public static string ConvertToTagString(IEnumerable<string> tags)
        {
            if (tags == null)
                return string.Empty;
            else
                return string.Join(" ", tags);
        }

        private static int ParseLCID(string val)
        {
            if (int.TryParse(val, System.Globalization.NumberStyles.HexNumber, null, out var lcid))
                return lcid;
            else return InvalidLCID;
        }
    }
}
