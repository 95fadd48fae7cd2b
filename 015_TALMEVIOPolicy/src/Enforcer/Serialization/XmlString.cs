#nullable disable
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Enforcer.Serialization
{
    /// <summary>
    /// Serialization friendly string that may hold characters XML 1.0 does not allow (for example
    /// ESC in PCL and PJL command text).
    /// </summary>
    /// <remarks>
    /// When this class is serialized to XML, every character that is not a legal XML character is
    /// written as "_xHHHH_" (the XmlConvert name encoding), and so is the "_" of any literal text
    /// that already has that form. When it is deserialized, these sequences are decoded again.
    /// <br/>
    /// This class defines implicit string operators so any time a string is expected, you can
    /// simply use an XmlString object.
    /// </remarks>
    [XmlSchemaProvider("GetSchemaMethod")]
    public class XmlString : IXmlSerializable
    {
        private string _value;

        /// <summary>
        /// Default constructor (initializes to an empty string).
        /// </summary>
        public XmlString()
        {
            _value = string.Empty;
        }

        /// <summary>
        /// Takes a string value and creates an XmlString from it.
        /// </summary>
        /// <param name="value_">string value to hold.</param>
        public XmlString(string value_)
        {
            _value = value_;
        }

        /// <summary>
        /// Convert from an XmlString to a regular string.
        /// </summary>
        /// <param name="xs_">An XmlString to be converted to a regular string.</param>
        /// <returns>The result of the conversion, null for a null XmlString.</returns>
        public static implicit operator string(XmlString xs_)
        {
            return xs_?._value;
        }

        /// <summary>
        /// Convert from a string to an XmlString.
        /// </summary>
        /// <param name="val_">A string to put into the XmlString.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator XmlString(string val_)
        {
            return new XmlString(val_);
        }

        /// <summary>
        /// Returns the text held by this object.
        /// </summary>
        /// <returns>The text held by this object.</returns>
        public override string ToString()
        {
            return _value;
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
            _value = XmlConvert.DecodeName(reader.ReadElementContentAsString());
        }

        /// <summary>
        /// Writes the value of this object in XML form.
        /// </summary>
        /// <param name="writer">XmlWriter to send the value to.</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(XmlString.Encode(_value));
        }

        /// <summary>
        /// Encodes characters that XML 1.0 does not allow, and literal "_xHHHH_" text, as "_xHHHH_".
        /// </summary>
        /// <param name="value_">The text to encode.</param>
        /// <returns>Text that XmlConvert.DecodeName turns back into value_.</returns>
        private static string Encode(string value_)
        {
            if (string.IsNullOrEmpty(value_))
            {
                return value_ ?? string.Empty;
            }

            StringBuilder sb = new StringBuilder(value_.Length);
            for (int i = 0; i < value_.Length; i++)
            {
                char c = value_[i];
                if (char.IsHighSurrogate(c) && i + 1 < value_.Length && char.IsLowSurrogate(value_[i + 1]))
                {
                    sb.Append(c).Append(value_[++i]);
                }
                else if (!XmlConvert.IsXmlChar(c) || IsEncodedSequence(value_, i))
                {
                    sb.Append("_x").Append(((int)c).ToString("X4", System.Globalization.CultureInfo.InvariantCulture)).Append('_');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True if the text at index_ reads "_xHHHH_" or "_xHHHHHHHH_", which the decoder would
        /// otherwise change.
        /// </summary>
        private static bool IsEncodedSequence(string value_, int index_)
        {
            if (value_[index_] != '_' || index_ + 1 >= value_.Length || value_[index_ + 1] != 'x')
            {
                return false;
            }
            int digits = 0;
            while (index_ + 2 + digits < value_.Length && digits < 8 && Uri.IsHexDigit(value_[index_ + 2 + digits]))
            {
                digits++;
            }
            return (digits == 4 || digits == 8) && index_ + 2 + digits < value_.Length && value_[index_ + 2 + digits] == '_';
        }

        /// <summary>
        /// Defines the XML schema definition: a plain string.
        /// </summary>
        /// <param name="xs"></param>
        /// <returns></returns>
        public static XmlQualifiedName GetSchemaMethod(XmlSchemaSet xs)
        {
            string schema = @"<?xml version=""1.0"" encoding=""utf-16""?>
<xs:schema elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:import namespace=""http://www.w3.org/2001/XMLSchema"" />
  <xs:element name=""XmlString"" nillable=""true"" type=""XmlString"" />
  <xs:simpleType name=""XmlString"">
    <xs:restriction base=""xs:string"" />
  </xs:simpleType>
</xs:schema>";
            System.IO.StringReader sr = new System.IO.StringReader(schema);
            using (XmlReader xr = XmlReader.Create(sr))
            {
                xs.Add("", xr);
            }
            return new XmlQualifiedName("XmlString");
        }

        #endregion // IXmlSerializable Members

    }
}
