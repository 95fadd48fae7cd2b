using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Enforcer.Serialization
{
    /// <summary>
    /// Serialization friendly class to represent hex bytes in a string.
    /// </summary>
    /// <remarks>
    /// When this class is deserialized from XML, it always expects a string value for the form "AABBCC...".
    /// When this class is serialized to XML, it always outputs a string in the format "0xAABBCCDD...".
    /// <br/>
    /// This class defines implicit byte[] operators so any time a value of a byte[] is expected, you can use a HexByteArray object.
    /// <br/>
    /// Example:
    /// <br/>
    ///  string hexString = "0xFFAADD";
    ///  HexByteArray myHexArray = new HexByteArray(hexString);
    ///  byte[] byteArray = myHexArray;
    /// <br/>
    ///  Now myByteArray would have a byte array with the bytes 0xFF, 0xAA and 0xDD.
    /// </remarks>
    [XmlSchemaProvider("GetSchemaMethod")]
    public class HexByteArray : IXmlSerializable
    {
        /// <summary>
        /// Private storage for the value of this HexByteArray.
        /// </summary>
        private byte[] _value;
        private const string HEX_ALPHABET = "0123456789ABCDEF";

        /// <summary>
        /// Default constructor, initializes value to null.
        /// </summary>
        public HexByteArray()
        {
            _value = null;
        }

        /// <summary>
        /// Given a byte array, will initialize the value of this HexByteArray to it.
        /// </summary>
        /// <param name="value_">Value to initialize this HexByteArray to.</param>
        public HexByteArray(byte[] value_)
        {
            if (value_ != null && value_.Length > 0)
            {
                _value = new byte[value_.Length];
                // A copy is stored, so later changes to the caller's array do not show up here. An
                // empty array is stored as null.
                Buffer.BlockCopy(value_, 0, _value, 0, value_.Length);
            }
            else
            {
                _value = null;
            }
        }

        /// <summary>
        /// Given a hex string create the appropriate hex byte array.
        /// </summary>
        /// <param name="hexString_">String to be parsed into the hex byte array.</param>
        public HexByteArray(string hexString_)
        {
            _value = HexByteArray.ParseString(hexString_);
        }

        /// <summary>
        /// Convert from a HexByteArray to a byte array.
        /// </summary>
        /// <param name="hb_">HexByteArray to convert to byte[].</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator byte[](HexByteArray hb_)
        {
            // Returns the stored array itself, not a copy, and null for an empty value; a null
            // HexByteArray throws here.
            return hb_._value;
        }

        /// <summary>
        /// Convert from a byte array to a HexByteArray.
        /// </summary>
        /// <param name="val_">byte[] to convert to HexByteArray.</param>
        /// <returns>The result of the convesion.</returns>
        public static implicit operator HexByteArray(byte[] val_)
        {
            return new HexByteArray(val_);
        }

        #region IXmlSerializable Members

        /// <summary>
        /// For the IXmlSerializable interface, always returns null.
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// For the IXmlSerializable interface, reads the XML data from a reader.
        /// </summary>
        /// <param name="reader">XmlReader to read data from</param>
        public void ReadXml(XmlReader reader)
        {
            _value = HexByteArray.ParseString(reader.ReadElementContentAsString());
        }

        /// <summary>
        /// Given a hex string, attempts to parse it into a byte array.
        /// </summary>
        /// <param name="str_">Hex string to parse (must have only hex digits, OR an even number of hex digits with the prefix "0x").</param>
        /// <returns>The result of the parse on success or throws an exception on failure.</returns>
        public static byte[] ParseString(string str_)
        {
            byte[] value = null;
            if (str_ != null)
            {
                string str = str_.Trim().ToUpperInvariant();
                if (str.StartsWith("0X"))
                {
                    // The prefix is optional on input, though ToString always writes it.
                    str = str.Substring(2);
                }

                if (str.Length == 0)
                {
                    // "" and "0x" both give an empty array, not null; only null input gives null.
                    return Array.Empty<byte>();
                }

                if (str.Length % 2 == 1)
                {
                    throw new System.ArgumentException("Hex byte string cannot have an odd number of digits");
                }

                // Checked before the lookup so every character falls inside HEX_TO_BYTE_LOOKUP
                // after the minus 48.
                if (!IsHex(str))
                {
                    throw new System.ArgumentException("Hex byte string must only contain values between 0-9 or A-F.  The invalid string was '" + str_ + "'");
                }

                value = new byte[str.Length / 2];
                for (int strIndex = 0, i = 0; strIndex < str.Length; i++)
                {
                    // Each pair of characters becomes one byte, high digit first. Example: "A3"
                    // gives (10 << 4) | 3 = 0xA3.
                    value[i] = (byte)((HEX_TO_BYTE_LOOKUP[str[strIndex] - 48] << 4) | (HEX_TO_BYTE_LOOKUP[str[strIndex + 1] - 48]));
                    strIndex += 2;
                }
            }

            return value;
        }

        /// <summary>
        /// Given a string, verfies that it is a valid hex string.
        /// </summary>
        /// <param name="str_">String to verify.</param>
        /// <returns>True if it is a valid hex string, false otherwise.</returns>
        public static bool IsHex(string str_)
        {
            bool rslt = true;
            if ((str_ != null) && (str_.Length > 0))
            {
                for (int i = 0; i < str_.Length; i++)
                {
                    char c = Char.ToUpperInvariant(str_[i]);
                    if ((c < '0' || c > '9') && (c < 'A' || c > 'F'))
                    {
                        rslt = false;
                        break;
                    }
                }
            }
            else
            {
                rslt = false;
            }

            return rslt;
        }

        /// <summary>
        /// Given an xml writer, outputs the value of the HexByteArray to it.
        /// </summary>
        /// <param name="writer">XmlWriter to write to</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteValue(this.ToString());
        }

        /// <summary>
        /// Overrides the ToString() function to describe the HexByteArray in a string.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            if (_value != null && _value.Length > 0)
            {
                StringBuilder sb = new StringBuilder(_value.Length * 2 + 2);
                sb.Append("0x");
                foreach (byte b in _value)
                {
                    sb.Append(HEX_ALPHABET[b >> 4]).Append(HEX_ALPHABET[b & 0x0F]);
                }
                return sb.ToString();
            }
            // Empty or null values are written as "", which ParseString reads back as an empty
            // array, not null.
            return String.Empty;

        }

        /// <summary>
        /// This method is a bit of a kludge.  Not exactly sure how to setup an attribute value restriction
        /// in C# so this defines the XML schema definition.
        /// </summary>
        /// <param name="xs"></param>
        /// <returns></returns>
        public static XmlQualifiedName GetSchemaMethod(XmlSchemaSet xs)
        {
            string schema = @"<?xml version=""1.0"" encoding=""utf-16""?>
<xs:schema elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:import namespace=""http://www.w3.org/2001/XMLSchema"" />
  <xs:element name=""HexByteArray"" nillable=""true"" type=""HexByteArray"" />
  <xs:simpleType name=""HexByteArray"">
    <xs:restriction base=""xs:string"">
      <xs:pattern value=""(0[xX])?([a-fA-F0-9]{2})+"" />
</xs:restriction>
  </xs:simpleType>
</xs:schema>";
            System.IO.StringReader sr = new System.IO.StringReader(schema);
            using (XmlReader xr = XmlReader.Create(sr))
            {
                xs.Add("", xr);
            }
            return new XmlQualifiedName("HexByteArray");
        }

        #endregion

        /// <summary>
        /// Indexed by character minus '0'. Entries 0 to 9 cover '0'-'9', the seven zeros cover ':'
        /// to '@', and 'A'-'F' map to 10-15, so only upper-case input is valid here.
        /// </summary>
        private static readonly int[] HEX_TO_BYTE_LOOKUP = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
    }
}
