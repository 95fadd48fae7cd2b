using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Attribute class that ensures that a given property has a valid binary access string.
    /// </summary>
    public class BinaryAccessStringAttribute : ValidationAttribute
    {
        /// <inheritdoc />
        public override bool IsValid(object value)
        {
            var str = value as string;

            // Null and empty are accepted here, so requiring a value is left to other attributes.
            if (string.IsNullOrEmpty(str))
                return true;

            try
            {
                // The constructor throws on any character other than 0 or 1, and that exception is
                // what marks the value invalid.
                new BinaryAccessString(str);
                return true;
            }

            // ReSharper disable once CatchAllClause
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A binary access string is a string of 1 and 0, where the length of the string
    /// is the number of access flags, and the access flags are turned on or off individually
    /// by a '1' or '0' respectively.
    /// </summary>
    /// <remarks>
    /// Acess strings are used to define security rights and permissions associated with complex
    /// document types such as Client and VPSX devices.
    /// </remarks>
    public class BinaryAccessString
    {
        private readonly StringBuilder _sb;

        /// <summary>
        /// Constructor.  Initializes a new intance with an empty string of the specified length.
        /// </summary>
        /// <param name="len">Length of the new empty string.</param>
        public BinaryAccessString(int len)
        {
            if (len <= 0)
                throw new ArgumentException("Invalid access bit string length - Must be > 0");

            _sb = new StringBuilder(new string('0', len));
        }

        /// <summary>
        /// Constructor.  Initializes a new instance with the specified binary access string.
        /// </summary>
        /// <param name="bits">Access string.</param>
        public BinaryAccessString(string bits)
        {
            // This check runs before the length check. A null string throws from the LINQ call
            // rather than with this message.
            if (!IsZerosAndOnes(bits))
                throw new ArgumentException("Invalid access bit string");

            // Zero-length strings are rejected to match the int constructor, which requires a
            // length greater than zero.
            if (bits.Length == 0)
                throw new ArgumentException("Invalid access bit string length");

            _sb = new StringBuilder(bits);
        }

        /// <summary>
        /// Initialize a string of a given length, and turn bits on or off.
        /// </summary>
        /// <param name="str">String to initialize.</param>
        /// <param name="len">Length of the new string.</param>
        /// <param name="on">Whether to turn all characters on (true) or off (false).</param>
        /// <returns>A string of the specified length containing only '1' or '0' characters.</returns>
        protected static string InitString(string str, int len, bool on)
        {
            // Padding only lengthens the string. A string already longer than len is returned
            // unchanged.
            return (str ?? string.Empty).PadRight(len, on ? '1' : '0');
        }

        /// <summary>
        /// Returns true if a string contains only '0' or '1' characters.
        /// </summary>
        /// <param name="str">String to check.</param>
        /// <returns>True if the string contains only '0' or '1' characters.</returns>
        private static bool IsZerosAndOnes(string str)
        {
            return str.All((char c) => c is '0' or '1');
        }

        /// <summary>
        /// Turns on the access bits corresponding to another access sequence.
        /// </summary>
        /// <param name="otherBits">Bit sequence to merge into this object.</param>
        public void Allow(string otherBits)
        {
            if (string.IsNullOrEmpty(otherBits))
                return;

            if (!IsZerosAndOnes(otherBits))
                throw new ArgumentException("Invalid access bit string");

            for (var i = 0; i < otherBits.Length; i++)
            {
                // Positions past the current length are appended as given, so Allow("0011") on "1"
                // gives "1011".
                if (i >= _sb.Length)
                    _sb.Append(otherBits[i]);
                else if (otherBits[i] == '1')
                    _sb[i] = '1';
            }
        }

        /// <summary>
        /// Switches off the specified bits in this string according to the 
        /// 0/1 values provided in <paramref name="otherBits"/>.
        /// </summary>
        /// <param name="otherBits">Bit sequence to remove from this object.</param>
        public void Deny(string otherBits)
        {
            if (string.IsNullOrEmpty(otherBits))
                return;

            if (!IsZerosAndOnes(otherBits))
                throw new ArgumentException("Invalid access bit string");

            for (var i = 0; i < otherBits.Length; i++)
            {
                // Positions past the current length are appended as '0' whatever the other bit is,
                // so Deny("11") on "1" gives "00".
                if (i >= _sb.Length)
                    _sb.Append('0');
                else if (otherBits[i] == '1')
                    _sb[i] = '0';
            }
        }

        /// <summary>
        /// Sets the identified bit on or off.
        /// </summary>
        /// <param name="index">Index of the bit to turn on or off.</param>
        /// <param name="on">Whether to turn the flag on (true) or off (false).</param>
        public void Set(int index, bool on)
        {
            // Set and IsSet only work inside the current length and never grow the string. Allow
            // and Deny can grow it.
            if (index < 0 || index >= _sb.Length)
                throw new ArgumentOutOfRangeException("index");

            _sb[index] = on ? '1' : '0';
        }

        /// <summary>
        /// Checks whether the specified bit is on or off.
        /// </summary>
        /// <param name="index">Index of the bit to check.</param>
        /// <returns>True if the bit is on, false if it is off.</returns>
        public bool IsSet(int index)
        {
            if  (index < 0 || index >= _sb.Length)
                throw new ArgumentOutOfRangeException("index");

            return _sb[index] == '1';
        }

        /// <summary>
        /// The value of the binary access string.
        /// </summary>
        public string Value => _sb.ToString();

        /// <inheritdoc />
        public override string ToString()
        {
            return Value;
        }
    }
}
