/*
 * Describes replacing an attribute in a given PCL6 operation: Find names the attribute to look for
 * and Replace the one to put in its place. GetTransforms converts both to PCL6Attribute objects
 * and wraps them, with the operation byte, in one PCL6ReplaceAttributeTransform. The other members
 * give text, a debug message and a deep copy.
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
    public class PCL6ReplaceAttribute : PCL6Command, ICloneable
    {
        public HexByte Operation { get; set; }

        public PCL6AttributeAndValue Find { get; set; }

        public PCL6AttributeAndValue Replace { get; set; }

        public PCL6ReplaceAttribute()
        { }

        public override List<IPCL6Transform> GetTransforms()
        {
            // Find is converted first and must carry its own attribute id, since no default is
            // passed for it.
            PCL6Attribute find = this.Find.ToPCL6Attribute();
            // Replace falls back to Find's id and keeps it. For example, Find 0x2A with no Replace
            // id leaves Replace.Attribute set to 0x2A from then on, so a Replace that sets only a
            // value swaps the value under the same attribute.
            PCL6Attribute replace = this.Replace.ToPCL6Attribute(this.Find.Attribute);

            var trans = new List<IPCL6Transform>();
            trans.Add(new PCL6ReplaceAttributeTransform((byte)this.Operation, find, replace));
            return trans;
        }

        public override string ToString()
        {
            byte op = (byte)this.Operation;

            var sb = new StringBuilder("PCL6 Replace - Operation ");

            if (Enum.IsDefined(typeof(PCL6OperatorID), op))
            {
                sb.Append(((PCL6OperatorID)op).ToString());
            }
            else
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "0x{0:x2}", op);
            }

            if (this.Find != null)
            {
                sb.Append(", Find ").Append(this.Find.ToString());
            }

            if (this.Replace != null)
            {
                sb.Append(", Replace ").Append(this.Replace.ToString());
            }

            return sb.ToString();
        }

        public override void LogCommandEnforcement()
        {
            // Find and Replace are each optional in the message and are appended only when set.
            Log.Debug(() =>
            {
                StringBuilder str = new StringBuilder("Replacing PCL6 attribute: ");
                str.AppendFormat(CultureInfo.InvariantCulture,
                    "Operation (0x{0:x2})", (byte)this.Operation);

                if (this.Find != null)
                {
                    str.AppendFormat(CultureInfo.InvariantCulture,
                        " - Find {0}", this.Find.ToString());
                }

                if (this.Replace != null)
                {
                    str.AppendFormat(CultureInfo.InvariantCulture,
                        " - Replace {0}", this.Replace.ToString());
                }

                return str.ToString();
            });
        }

        protected override BaseCommand CloneCommand()
        {
            // Clones Find and Replace separately, so the copy never shares attribute objects with
            // this command.
            return new PCL6ReplaceAttribute
            {
                Operation = this.Operation == null ? null : new HexByte((byte)this.Operation),
                Find = this.Find == null ? null : (PCL6AttributeAndValue)this.Find.Clone(),
                Replace = this.Replace == null ? null : (PCL6AttributeAndValue)this.Replace.Clone()
            };
        }
    }
}
