/*
 * Describes removing one attribute from a given PCL6 operation. GetTransforms turns it into a
 * single PCL6RemoveAttributeTransform, while ToString, the logging method and CloneCommand give a
 * readable form, a debug message and a deep copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TALMEVIO.Logging;
using TALMEVIO.PDL.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform;

namespace TALMEVIO.Policy.Enforcer.Commands.PCL6
{
    public class PCL6RemoveAttribute : PCL6Command, ICloneable
    {
        public PCL6RemoveAttribute() : base()
        { }

        /// <summary>
        /// The PCL6 operator byte that the removal targets.
        /// </summary>
        public HexByte Operation { get; set; }

        public PCL6AttributeAndValue Attribute { get; set; }

        public override string ToString()
        {
            // Operator and attribute bytes print by enum name when the enum defines them, and as
            // two-digit hex otherwise.
            byte op = (byte)this.Operation;

            var sb = new StringBuilder("PCL6 Remove - Operation ");

            if (Enum.IsDefined(typeof(PCL6OperatorID), op))
            {
                sb.Append(((PCL6OperatorID)op).ToString());
            }
            else
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "0x{0:x2}", op);
            }

            if (this.Attribute != null)
            {
                sb.Append(", Attribute ");
                int attr = (byte)this.Attribute.Attribute;
                if (Enum.IsDefined(typeof(PCL6AttributeID), attr))
                {
                    sb.Append(((PCL6AttributeID)attr).ToString());
                }
                else
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "0x{0:x2}", attr);
                }
            }

            return sb.ToString();
        }

        public override void LogCommandEnforcement()
        {
            // The message is built inside the delegate handed to Log.Debug rather than before the
            // call.
            Log.Debug(() =>
            {
                StringBuilder str = new StringBuilder("Removing PCL6 attribute: ");
                str.AppendFormat(CultureInfo.InvariantCulture,
                    "Operation (0x{0:x2})", (byte)this.Operation);

                if (this.Attribute != null)
                {
                    str.AppendFormat(CultureInfo.InvariantCulture,
                        ", {0}", this.Attribute.ToString());
                }

                return str.ToString();
            });
        }

        public override List<IPCL6Transform> GetTransforms()
        {
            List<IPCL6Transform> trans = new List<IPCL6Transform>();
            // The attribute is converted with no default id, so Attribute must carry its own id or
            // ToPCL6Attribute throws.
            trans.Add(new PCL6RemoveAttributeTransform(
                (byte)this.Operation,
                this.Attribute.ToPCL6Attribute()));
            return trans;
        }

        protected override BaseCommand CloneCommand()
        {
            // Copies the operation byte and clones the attribute, so the copy can be changed
            // without affecting this command.
            return new PCL6RemoveAttribute
            {
                Operation = this.Operation == null ? null : new HexByte((byte)this.Operation),
                Attribute = this.Attribute == null ? null : (PCL6AttributeAndValue)this.Attribute.Clone()
            };
        }
    }
}
