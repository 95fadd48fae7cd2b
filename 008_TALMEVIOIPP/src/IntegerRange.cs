/*
 * An immutable inclusive integer range that compares by value.
 */
using System;

namespace TALMEVIO.IPP
{
    public class IntegerRange
    {
        public int Min { get; }
        public int Max { get; }

        public IntegerRange()
        {
            Min = Max = 0;
        }

        /// <summary>
        /// Equal bounds are allowed and give a one-value range; a min greater than max throws.
        /// </summary>
        public IntegerRange(int min, int max)
        {
            if (min > max)
            {
                throw new ArgumentOutOfRangeException(nameof(max), "max must be greater than or equal to min");
            }

            Min = min;
            Max = max;
        }

        public override string ToString()
        {
            return $"{Min} to {Max}";
        }

        public override bool Equals(object obj)
        {
            var o = obj as IntegerRange;
            if (o == null)
            {
                return false;
            }

            return Min == o.Min && Max == o.Max;
        }

        /// <summary>
        /// Packs Min into the high 32 bits and Max into the low bits before hashing; for the range
        /// 1 to 2 the packed value is 0x0000000100000002.
        /// </summary>
        public override int GetHashCode()
        {
            long v = Min;
            v = v << 32 | Max;
            return v.GetHashCode();
        }
    }
}
