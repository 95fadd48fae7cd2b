using System.Linq;
using TALMEVIO.PDL.PCL;
using TALMEVIO.PDL.PCL6.Values;
using System.Text;

namespace TALMEVIO.PDL
{
    /// <summary>
    /// Pairs a PCL5 paper size code with its PCL6 code and a name. A code of -1 means that language
    /// has no code for the size.
    /// </summary>
    public class VpsxPageSize
    {
        public int PCL5Value { get; }
        public int PCL6Value { get; }
        public string Description { get; }

        private VpsxPageSize(int pcl5, int pcl6, string desc)
        {
            PCL5Value = pcl5;
            PCL6Value = pcl6;
            Description = desc;
        }

        /// <summary>
        /// Entries with -1 in the PCL6 column can never match a PCL6 lookup, because a UByte value
        /// is never negative.
        /// </summary>
        private static readonly System.Collections.Generic.IReadOnlyList<VpsxPageSize> _values = new System.Collections.Generic.List<VpsxPageSize>()
        {
            new VpsxPageSize(1, 3, @"EXECUTIVE"), // US Executive
            new VpsxPageSize(2, 0, @"LETTER"), // US Letter, ANSI A
            new VpsxPageSize(3, 1, @"LEGAL"), // US Legal
            new VpsxPageSize(6, 4, @"LEDGER"), // US Ledger
            new VpsxPageSize(10, -1, @"JIS_EXEC"), // Japanese Exec
            new VpsxPageSize(24, 17, @"A6"), // ISO A6
            new VpsxPageSize(25, 16, @"A5"), // ISO A5
            new VpsxPageSize(26, 2, @"A4"), // ISO A4
            new VpsxPageSize(27, 5, @"A3"), // ISO A3
            new VpsxPageSize(45, 11, @"B5"), // ISO B5
            new VpsxPageSize(46, 10, @"B4"), // ISO B4
            new VpsxPageSize(71, 14, @"JAPANESE_POSTCARD"), // Japan Postcard
            new VpsxPageSize(72, 15, @"DBL_JAPANESE_POSTCARD"), // Japan Double Postcard
            new VpsxPageSize(80, 7, @"ENV_MONARCH"), // Monarch Env
            new VpsxPageSize(81, 6, @"ENV_10"), // US Commercial Env No. 10
            new VpsxPageSize(89, -1, @"ENV_9"), // US Commercial Env No. 9
            new VpsxPageSize(90, 9, @"ENV_DL"), // ISO DL Env
            new VpsxPageSize(91, 8, @"ENV_C5"), // ISO C5 Env
            new VpsxPageSize(100, 12, @"ENV_B5"), // ISO B5 Env
            new VpsxPageSize(101, -1, @"CUSTOM"), // custom
            new VpsxPageSize(44, 18, @"B6_JIS") // Japanese B6
        };

        public static bool TryGet(PCLParameterizedSequence seq, out VpsxPageSize pageSize)
        {
            if (seq.IsPageSizeCommand && int.TryParse(seq.Value, out int val))
            {
                // A page-size command with a numeric but unlisted value still returns true, with
                // the "Unknown" entry. Only a non-numeric value returns false.
                pageSize = _values.FirstOrDefault((ps) => ps.PCL5Value == val) ?? _unknown;
                return true;
            }

            pageSize = null;
            return false;
        }

        public static bool TryGet(IPCL6Value value, out VpsxPageSize pageSize)
        {
            if (value is PCL6UByteValue byteVal)
            {
                // PCL6 values are UByte
                pageSize = _values.FirstOrDefault((ps) => ps.PCL6Value == byteVal.Value);
                // Unlike the PCL5 overload, an unlisted PCL6 code returns false and a null
                // pageSize.
                return null != pageSize;
            }

            if (value is PCL6Array array)
            {
                // Custom value, which is an array of bytes
                if (array.TryDecodeBytes(Encoding.UTF8, out var desc))
                {
                    // Custom sizes carry only their decoded name. Both codes are -1.
                    pageSize = new VpsxPageSize(-1, -1, desc.Trim());
                    return true;
                }
            }

            pageSize = null;
            return false;
        }

        private static readonly VpsxPageSize _unknown = new VpsxPageSize(-1, -1, @"Unknown");
    }
}
