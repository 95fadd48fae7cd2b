/*
 * Holds a PCL6 attribute id, a data type byte and raw value bytes, and turns them into a
 * PCL6Attribute whose value is parsed byte by byte. ToString gives a readable form and Clone gives
 * a deep copy.
 */
using System;
using System.Globalization;
using TALMEVIO.PDL.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.Policy.Enforcer.Commands.PCL6
{
    public class PCL6AttributeAndValue : ICloneable
    {
        // Basic attribute containers
        public HexByte Attribute { set; get; }
        public HexByte ValueType { set; get; }
        public HexByteArray Value { set; get; }

        /// <summary>
        /// A default attribute id is written into this object, not just used for this call, so
        /// later ToString and Clone calls see it too. Throws when no id is available.
        /// </summary>
        public PCL6Attribute ToPCL6Attribute(HexByte defaultAttribute_ = null)
        {
            if (this.Attribute == null &&
                defaultAttribute_ != null)
            {
                this.Attribute = defaultAttribute_;
            }

            if (this.Attribute == null)
            {
                throw new InvalidOperationException("Cannot convert to PCL6Attribute without an Attribute value");
            }

            PCL6Attribute pa = new PCL6Attribute((byte)this.Attribute);
            // A missing ValueType is read as 0. The value is built only when that byte is a
            // defined PCL6DataType and Value is set; otherwise the attribute is returned without a
            // value.
            byte vt = (byte)(this.ValueType ?? new HexByte(0));

            if (Enum.IsDefined(typeof(PCL6DataType), vt) &&
                this.Value != null)
            {
                pa.Value = ((PCL6DataType)vt).CreateValue();
                if (pa.Value != null)
                {
                    var init_bytes = (byte[])this.Value;
                    // ByteSwap is passed only on big-endian hosts, so how byte order is handled
                    // depends on the host.
                    var opt = (BitConverter.IsLittleEndian)
                        ? PCL6Options.None
                        : PCL6Options.ByteSwap;
                    for (int a = 0; a < init_bytes.Length; ++a)
                    {
                        pa.Value.ReadNext(init_bytes[a], opt);
                    }

                    // Every byte has been fed by this point; if the value still has not finished
                    // reading, the bytes did not complete the data type and the conversion throws.
                    if (!pa.Value.IsDoneReading)
                    {
                        throw new InvalidOperationException($"Invalid PCL6 attribute value - TYPE({this.ValueType}) VALUE({this.Value})");
                    }
                }
            }

            return pa;
        }

        public override string ToString()
        {
            if (this.Attribute == null)
            {
                return "null attribute";
            }

            var str = new System.Text.StringBuilder();

            int attr = (byte)this.Attribute;
            if (Enum.IsDefined(typeof(PCL6AttributeID), attr))
            {
                str.AppendFormat(CultureInfo.InvariantCulture,
                    "Attribute {0}",
                    ((PCL6AttributeID)attr).ToString());
            }
            else
            {
                // Unknown ids print as hex, e.g. 0x2A gives "Attribute (0x2a)".
                str.AppendFormat(CultureInfo.InvariantCulture,
                    "Attribute (0x{0:x2})",
                    (byte)this.Attribute);
            }

            if (this.ValueType != null)
            {
                str.AppendFormat(CultureInfo.InvariantCulture, ", ValueType (0x{0:x2})", (byte)this.ValueType);
            }

            if (this.Value != null)
            {
                str.Append(", Value (").Append(this.Value).Append(')');
            }

            return str.ToString();
        }

        /// <summary>
        /// Builds new HexByte and HexByteArray instances from the byte values, so the copy shares
        /// none of these objects with the original.
        /// </summary>
        public object Clone()
        {
            return new PCL6AttributeAndValue
            {
                Attribute = this.Attribute == null ? null : new HexByte((byte)this.Attribute),
                ValueType = this.ValueType == null ? null : new HexByte((byte)this.ValueType),
                Value = this.Value == null ? null : new HexByteArray((byte[])this.Value)
            };
        }
    }
}
