using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Represents an ordered list of 32-bit access values, and provides operations for merging and removing
    /// access values from one access string to another.
    /// </summary>
    /// <remarks>
    /// <para>
    /// String instances of this data structure are represented as an ordered list of 8-character
    /// hexadecimal values, separated by a character value of "0x2D", also knowns as the hyphen
    /// character '-'.  These are referred to as 'four-byte sequences'.  If a four-byte sequence
    /// does not contain all available security values, its contents are right-justified, and
    /// additional characters are filled with '0' (which for all practical intents and purposes
    /// actually indicates a 'deny all' situation, since the default position for usage rights is always
    /// 'OFF').
    /// </para>
    /// </remarks>
    public class HexAccessString
    {
        private const char FlagSeparator = '-';

        /// <summary>
        /// Constructor.  Initializes a new instance with the specified raw flag values.
        /// </summary>
        /// <param name="rawFlags">Raw flag values.</param>
        public HexAccessString(params uint[] rawFlags)
        {
            // The array is stored as given, not copied, so later Allow and Deny calls can change
            // the caller's array in place.
            RawFlags = rawFlags;
        }

        /// <summary>
        /// Constructor.  Initializes a new instance with from the specified string.
        /// </summary>
        /// <param name="str">String containing the access flag values.</param>
        /// <exception cref="ArgumentException">Thrown when the string is not a valid access string.</exception>
        public HexAccessString(string str)
        {
            if (TryParse(str, out uint[] flags, out string invalidPart))
                RawFlags = flags;
            else
                throw new ArgumentException("Invalid authorization flags part: " + invalidPart);
        }

        /// <summary>
        /// Protected method that adjusts the number of flags.
        /// </summary>
        protected void EnsureFlagCount(int count)
        {
            if (RawFlags.Length >= count)
                return;

            // The existing words are kept and the new trailing words start at zero. If the count
            // is already met, nothing changes.
            uint[] newFlags = RawFlags;
            RawFlags = new uint[count];
            for (var i = 0; i < newFlags.Length; i++)
                RawFlags[i] = newFlags[i];
        }

        /// <summary>
        /// Raw flag values.
        /// </summary>
        public uint[] RawFlags { get; private set; }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Words are written in lowercase hex without padding, so new HexAccessString(0x1F, 0)
            // prints "1f-0". That output parses back to the same values.
            return string.Join(FlagSeparator.ToString(), RawFlags.Select(f => f.ToString("x")));
        }

        /// <summary>
        /// Check whether the flags in this object have the specified flags.
        /// </summary>
        /// <param name="required">Flags to check.</param>
        /// <returns>True if the flags match, false if the contain different flag values</returns>
        public bool HasFlags(HexAccessString required)
        {
            if (required == null)
                throw new ArgumentNullException("required");

            // Required words past the end of this object's flags count as held only when they are
            // zero. For example, "ff" has "ff-0" but not "ff-1".
            for (var i = RawFlags.Length; i < required.RawFlags.Length; i++)
            {
                if (required.RawFlags[i] != 0)
                    return false;
            }

            // Every required bit must be set in the matching word. For example, 0x7 & 0x5 == 0x5
            // passes, while 0x4 & 0x5 == 0x4 fails.
            return !RawFlags
                .Where((flagValue, index) => index < required.RawFlags.Length
                    && (flagValue & required.RawFlags[index]) != required.RawFlags[index])
                .Any();
        }

        /// <summary>
        /// Turns on access bits using a hex access string.
        /// </summary>
        /// <param name ="hexString" >The access string value to turn on.</param>
        public void Allow(string hexString)
        {
            if (!TryParse(hexString, out uint[] values, out _))
                throw new ArgumentException("Invalid hex access string");

            Allow(values);
        }

        /// <summary>
        /// Turns on access bits specified in <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The access string to merge.</param>
        public void Allow(HexAccessString other)
        {
            Allow(other.RawFlags);
        }

        /// <summary>
        /// Turns on access bits according to the specified values.
        /// </summary>
        /// <param name="otherFlags">The raw ints to turn on in this object.</param>
        public void Allow(uint[] otherFlags)
        {
            // The shared words are ORed in place. Words beyond the other array's length are left
            // unchanged.
            for (var i = 0; i < RawFlags.Length && i < otherFlags.Length; i++)
                RawFlags[i] |= otherFlags[i];

            if (otherFlags.Length <= RawFlags.Length)
                return;

            // Assimilate additional flags
            var oldFlags = RawFlags;
            // When the other array is longer, this object takes a new array sized to it. The extra
            // words are copied from the other array as they are.
            RawFlags = new uint[otherFlags.Length];

            for (var i = 0; i < RawFlags.Length; i++)
            {
                if (i < oldFlags.Length)
                    RawFlags[i] = oldFlags[i];
                else
                    RawFlags[i] = otherFlags[i];
            }
        }

        /// <summary>
        /// Turns off access bits using a hex access string.
        /// </summary>
        /// <param name ="hexString" >The access string value to turn off.</param>
        public void Deny(string hexString)
        {
            if (!TryParse(hexString, out uint[] values, out _))
                throw new ArgumentException("Invalid hex access string");

            Deny(values);
        }

        /// <summary>
        /// Turns off access bits specified in <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The access string to remove.</param>
        public void Deny(HexAccessString other)
        {
            Deny(other.RawFlags);
        }

        /// <summary>
        /// Turns off access bits according to the specified values.
        /// </summary>
        /// <param name="otherFlags">The raw ints to turn off in this object.</param>
        public void Deny(uint[] otherFlags)
        {
            // Each set bit in the other word clears the same bit here. For example, 0xf & ~0x5 ==
            // 0xa.
            for (var i = 0; i < RawFlags.Length && i < otherFlags.Length; i++)
                RawFlags[i] &= ~otherFlags[i];

            if (otherFlags.Length <= RawFlags.Length)
                return;

            // Assimilate additional flags
            var oldFlags = RawFlags;
            // When the other array is longer, the array is widened to its length with zeros, so
            // the result always has at least as many words as the argument.
            RawFlags = new uint[otherFlags.Length];

            for (var i = 0; i < RawFlags.Length; i++)
            {
                if (i < oldFlags.Length)
                    RawFlags[i] = oldFlags[i];
                else
                    RawFlags[i] = 0;
            }
        }

        /// <summary>
        /// Converts the string representation of access rights to its 
        /// <see cref="AuthorizationFlags" /> equivalent. A return value indicates 
        /// whether the conversion succeeded or failed.
        /// </summary>
        /// <param name ="str" >A string containing authorization flags to convert.</param>
        /// <param name ="flags" >The parsed flags, or null if there is a problem.</param>
        /// <param name ="invalidPart" >The part of the flags string that is invalid.</param>
        protected static bool TryParse(string str, out uint[] flags, out string invalidPart)
        {
            if (string.IsNullOrEmpty(str))
            {
                // An empty or null string parses as zero flags and succeeds, so the constructor
                // and the Allow and Deny overloads treat it as "no rights" and never throw on it.
                flags = System.Array.Empty<uint>();
                invalidPart = null;
                return true;
            }

            var parts = str.Split(FlagSeparator);
            var parsedFlags = new List<uint>();

            foreach (var part in parts)
            {
                var trimmed = part.Trim();
                // Empty parts are rejected, so "1--2" or a trailing hyphen fails. Each part must
                // fit in 32 bits, so nine significant hex digits fail too.
                if (trimmed.Length == 0 ||
                    !uint.TryParse(
                        trimmed,
                        NumberStyles.HexNumber,
                        CultureInfo.InvariantCulture,
                        out uint parsed))
                {
                    flags = null;
                    // The untrimmed part is reported so the error message shows the input as it
                    // was received.
                    invalidPart = part;
                    return false;
                }

                parsedFlags.Add(parsed);
            }

            flags = parsedFlags.ToArray();
            invalidPart = null;
            return true;
        }
    }
}
