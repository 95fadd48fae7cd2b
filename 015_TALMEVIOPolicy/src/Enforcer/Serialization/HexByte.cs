using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Enforcer.Serialization
{
    /// <summary>
    /// Serialization friendly class that serializes/deserializes to a hex string.
    /// </summary>
    /// <remarks>
    /// When this class is deserialized from XML, if the XML value has the format "0xXX" (where X = a hex digit) it will be treated as a hex
    /// value, otherwise it will be treated as a decimal value.  The only valid values are 0-255 (00-FF).
    /// When this class is serialized to XML, it will always output a string in the format "0xXX".
    /// <br/>
    /// This class defines implicit byte operators so any time a value of a byte is expected, you can simple use a HexByte object.
    /// <br/>
    /// Example:
    /// <br/>
    ///  string hexString = "0xFF";
    ///  HexByte myHexByte = new HexByte(hexString);
    ///  byte myByte = myHexByte;
    /// <br/>
    ///  Now myByte would have the value (byte)255
    /// </remarks>
    [XmlSchemaProvider("GetSchemaMethod")]
    public class HexByte : IXmlSerializable
    {
        private byte _value;

        /// <summary>
        /// Default constructor (initializes to zero.
        /// </summary>
        public HexByte()
        {
            _value = 0;
        }

        /// <summary>
        /// Takes a byte value and creates a HexByte from it.
        /// </summary>
        /// <param name="value_">byte value to set the hex value to.</param>
        public HexByte(byte value_)
        {
            _value = value_;
        }

        /// <summary>
        /// Given a string value, will parse it and create the appropriate HexByte value.
        /// </summary>
        /// <param name="hexValue_">Hex string to be parsed.</param>
        public HexByte(string hexValue_)
        {
            _value = HexByte.ParseString(hexValue_);
        }

        /// <summary>
        /// Convert from a HexByte> to an regular byte.
        /// </summary>
        /// <param name="hb_">A HexByte to be converted to a regular byte.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator byte(HexByte hb_)
        {
            // A null HexByte throws NullReferenceException here.
            return hb_._value;
        }

        /// <summary>
        /// Convert from a byte to a HexByte.
        /// </summary>
        /// <param name="val_">A byte to put into the HexByte.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator HexByte(byte val_)
        {
            return new HexByte(val_);
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Part of the IXmlSerializable interface, not used.
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Part of the IXmlSerializable interface, reads data from the XML reader.
        /// </summary>
        /// <param name="reader">Reader to read from.</param>
        public void ReadXml(XmlReader reader)
        {
            _value = HexByte.ParseString(reader.ReadElementContentAsString());
        }

        /// <summary>
        /// Parses the given hex string to a byte value.
        /// </summary>
        /// <param name="hexString_">String to parse (must be a string representing a valid hex value between 0 and 255, inclusive).</param>
        /// <returns>The result of the parse</returns>
        public static byte ParseString(string hexString_)
        {
            byte value = 0;
            if (hexString_ != null)
            {
                // A prefix of "0x" or "0X" means hex. Anything else is read as decimal, so "10" is
                // 10 and "0x10" is 16.
                string str = hexString_.Trim().ToUpper();
                int nVal;
                if (str.StartsWith("0X"))
                {
                    // HexNumber takes no sign, so the only out of range hex values are above FF;
                    // "0x" on its own throws FormatException.
                    nVal = int.Parse(str.Substring(2, str.Length - 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    nVal = int.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Decimal input can be negative or too large, e.g. "256" or "-1", and it throws
                // here, not at the cast.
                if ((nVal < 0) || (nVal > 255))
                {
                    throw new ArgumentOutOfRangeException("hexString_", "HexByte values must be between 0 and 255");
                }
                value = (byte)nVal;
            }

            return value;
        }

        /// <summary>
        /// Writes the value of this object in XML form.
        /// </summary>
        /// <param name="writer">XmlWriter to send the value to.</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteValue(this.ToString());
        }

        /// <summary>
        /// Overriding the ToString() function to write out data in the format "0xXX".
        /// </summary>
        /// <returns>String representing the value of this class.</returns>
        public override string ToString()
        {
            // Always two upper-case digits, e.g. 10 is written as "0x0A", and that form parses
            // back to the same value.
            return "0x" + _value.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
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
  <xs:element name=""HexByte"" nillable=""true"" type=""HexByte"" />
  <xs:simpleType name=""HexByte"">
    <xs:restriction base=""xs:string"">
      <xs:pattern value=""((0[xX][a-fA-F0-9]{2})|([0-9]{1,3}))"" />
</xs:restriction>
  </xs:simpleType>
</xs:schema>";
            System.IO.StringReader sr = new System.IO.StringReader(schema);
            using (XmlReader xr = XmlReader.Create(sr))
            {
                xs.Add("", xr);
            }
            return new XmlQualifiedName("HexByte");
        }

        #endregion // IXmlSerializable Members

    }
}
