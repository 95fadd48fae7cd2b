using System;
using System.Text;

namespace TALMEVIO.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Ordinal comparison ignoring case; either side may be null, and two nulls are equal.
        /// </summary>
        public static bool EqualsIgnoreCase(this string? str_, string? other_)
        {
            return string.Equals(str_, other_, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Cuts the text so that its encoded form takes at most maxBytes bytes (UTF-8 unless an
        /// encoding is given). Whole characters are kept: a surrogate pair is never split, so the
        /// result may be a few bytes shorter than the limit.
        /// </summary>
        public static string? TruncateToByteLength(this string? str_, int maxBytes_, Encoding? encoding_ = null)
        {
            if (str_ == null)
            {
                return null;
            }
            if (maxBytes_ < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxBytes_));
            }

            encoding_ ??= Encoding.UTF8;
            if (encoding_.GetByteCount(str_) <= maxBytes_)
            {
                return str_;
            }

            int byteCount = 0;
            int length = 0;
            while (length < str_.Length)
            {
                // A high surrogate followed by a low one is measured and kept as one character.
                int charCount = char.IsSurrogatePair(str_, length) ? 2 : 1;
                int charBytes = encoding_.GetByteCount(str_.ToCharArray(length, charCount));
                if (byteCount + charBytes > maxBytes_)
                {
                    break;
                }
                byteCount += charBytes;
                length += charCount;
            }
            return str_.Substring(0, length);
        }
    }
}
