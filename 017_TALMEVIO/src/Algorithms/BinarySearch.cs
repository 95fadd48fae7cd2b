using System;

namespace TALMEVIO.Algorithms
{
    /// <summary>
    /// An implementation of Boyer-Moore searching over byte arrays.
    /// </summary>
    public class BinarySearch
    {
        private byte[] _needle;
        private int[] _badCharsTable;
        private int[] _goodSuffixTable;

        private const int ALPHABET_SIZE = 256;

        /// <summary>
        /// The needle array is kept by reference; changing it later leaves the cached tables out of
        /// date.
        /// </summary>
        public BinarySearch(byte[] needle_)
        {
            if (needle_ == null || needle_.Length == 0)
            {
                throw new ArgumentException("Needle must be a non-zero length byte array");
            }

            _needle = needle_;
        }

        public int Find(byte[] haystack_)
        {
            CheckForValidHaystack(haystack_);

            return Find(haystack_, 0, haystack_.Length);
        }

        public int Find(byte[] haystack_, int startIdx_)
        {
            CheckForValidHaystack(haystack_);

            // Searches from startIdx_ to the end of the haystack.
            return Find(haystack_, startIdx_, haystack_.Length - startIdx_);
        }

        public int Find(byte[] haystack_, int startIdx_, int count_)
        {
            CheckForValidHaystack(haystack_);
            // Bad ranges return -1 instead of throwing, including a range shorter than the needle.
            if (haystack_.Length < _needle.Length
                || startIdx_ < 0
                || count_ < _needle.Length
                || (startIdx_ + count_) > haystack_.Length
            )
            {
                return -1;
            }

            // Tables are built lazily on the first search and reused by later ones.
            if (_badCharsTable == null)
            {
                _badCharsTable = BuildBadCharsTable(_needle);
            }

            if (_goodSuffixTable == null)
            {
                _goodSuffixTable = BuildGoodSuffixTable(_needle);
            }

            int hayIdx, nIdx;

            // Align the end of the pattern with the start of the search range.
            hayIdx = _needle.Length - 1 + startIdx_;

            while (hayIdx < (startIdx_ + count_))
            {
                // Keep comparing the pattern from the end of the pattern to the
                // beginning of the pattern.
                nIdx = _needle.Length - 1;
                while (_needle[nIdx] == haystack_[hayIdx])
                {
                    // Here hayIdx has walked back to the first matched byte, so it is the start
                    // index of the match.
                    if (nIdx == 0)
                    {
                        // Entire pattern has been matched.
                        return hayIdx;
                    }

                    --hayIdx;
                    --nIdx;
                }

                // Mismatch. Use the table versions of the bad character and
                // good suffix rules to determine how far to shift.
                hayIdx += Math.Max(
                    _goodSuffixTable[_needle.Length - 1 - nIdx],
                    _badCharsTable[haystack_[hayIdx]]);
            }

            return -1;
        }

        private static void CheckForValidHaystack(byte[] haystack_)
        {
            if (haystack_ == null)
            {
                throw new ArgumentNullException("haystack_", "Haystack cannot be null.");
            }
        }

        public static int IndexOf(byte[] haystack_, byte[] needle_)
        {
            BinarySearch search = new BinarySearch(needle_);
            return search.Find(haystack_);
        }

        public static int IndexOf(byte[] haystack_, byte[] needle_, int startIdx_, int count_)
        {
            BinarySearch search = new BinarySearch(needle_);
            return search.Find(haystack_, startIdx_, count_);
        }

        /// <summary>
        /// Bad-character shift per byte value: distance from the byte's last occurrence, excluding
        /// the final position, to the end. For "abcab": a=1, b=3, c=2, others=5.
        /// </summary>
        private static int[] BuildBadCharsTable(byte[] needle_)
        {
            int[] tab = new int[ALPHABET_SIZE];

            // Default: the length of the full pattern.
            for (int idx = 0; idx < tab.Length; ++idx)
            {
                tab[idx] = needle_.Length;
            }

            // Each character of the pattern, except the last one, shifts by its
            // distance from the end of the pattern.
            for (int idx = 0; idx < (needle_.Length - 1); ++idx)
            {
                tab[needle_[idx]] = needle_.Length - 1 - idx;
            }
            return tab;
        }

        /// <summary>
        /// Good-suffix shift indexed by the number of matched bytes. The first pass uses the
        /// nearest suffix that is also a prefix; the second pass overrides entries where the suffix
        /// reoccurs inside the needle.
        /// </summary>
        private static int[] BuildGoodSuffixTable(byte[] needle_)
        {
            int[] tab = new int[needle_.Length];

            int lastPrefixPos = needle_.Length;
            for (int i = needle_.Length - 1; i >= 0; --i)
            {
                if (IsPrefix(needle_, i + 1))
                {
                    lastPrefixPos = i + 1;
                }
                tab[needle_.Length - 1 - i] = lastPrefixPos - i + needle_.Length - 1;
            }

            for (int i = 0; i < needle_.Length - 1; ++i)
            {
                int suffixLength = SuffixLength(needle_, i);
                tab[suffixLength] = needle_.Length - 1 - i + suffixLength;
            }

            return tab;
        }

        /// <summary>
        /// True when the needle's tail starting at idx_ equals its prefix of the same length.
        /// </summary>
        private static bool IsPrefix(byte[] needle_, int idx_)
        {
            int nIdx = idx_;

            for (int haysIdx = 0; nIdx < needle_.Length; ++nIdx, ++haysIdx)
            {
                if (needle_[nIdx] != needle_[haysIdx])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Length of the longest common suffix between needle[..idx_] and the whole needle.
        /// </summary>
        private static int SuffixLength(byte[] needle_, int idx_)
        {
            int length = 0;

            // Compare from the end of the full needle back from the current idx_.
            int nIdx = idx_;
            for (int haysIdx = needle_.Length - 1; (nIdx >= 0) && (needle_[nIdx] == needle_[haysIdx]); --nIdx, --haysIdx)
            {
                ++length;
            }

            return length;
        }
    }
}
