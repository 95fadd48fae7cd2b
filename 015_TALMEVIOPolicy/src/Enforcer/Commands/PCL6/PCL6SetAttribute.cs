/*
 * Describes setting an attribute on a given PCL6 operation. GetTransforms yields one
 * PCL6SetAttributeTransform carrying the operation byte, the converted attribute and the
 * OnlyApplyOnce flag. The other members provide text, a debug message and a deep copy.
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
    public class PCL6SetAttribute : PCL6Command, ICloneable
    {
        public PCL6SetAttribute() : base()
        { }

        public HexByte Operation { get; set; }

        public PCL6AttributeAndValue Attribute { get; set; }
        
        /// <summary>
        /// Only passed through to the transform; this class does not read it otherwise.
        /// </summary>
        public bool OnlyApplyOnce { get; set; }

        public override string ToString()
        {
            byte op = (byte)this.Operation;

            var sb = new StringBuilder("PCL6 Set - Operation ");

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
                sb.Append(", ").Append(this.Attribute.ToString());
            }

            return sb.ToString();
        }

        public override void LogCommandEnforcement()
        {
            // The log text is assembled inside the delegate given to Log.Debug, not before the
            // call.
            Log.Debug(() =>
            {
                StringBuilder str = new StringBuilder("Setting PCL6 attribute: ");
                str.AppendFormat(CultureInfo.InvariantCulture,
                    "Operation (0x{0:x2})", (byte)this.Operation);

                if (this.Attribute != null)
                {
                    str.Append(", ").Append(this.Attribute.ToString());
                }

                return str.ToString();
            });
        }

        public override List<IPCL6Transform> GetTransforms()
        {
            List<IPCL6Transform> trans = new List<IPCL6Transform>();
            // ToPCL6Attribute is called without a default id, so Attribute needs its own id or the
            // conversion throws.
            trans.Add(new PCL6SetAttributeTransform(
                (byte)this.Operation,
                this.Attribute.ToPCL6Attribute())
                { OnlyApplyOnce = OnlyApplyOnce}
                );
            
            return trans;
        }

        protected override BaseCommand CloneCommand()
        {
            // Copies OnlyApplyOnce along with new operation and attribute objects, so the clone
            // behaves the same and shares no attribute objects with this command.
            return new PCL6SetAttribute
            {
                Operation = this.Operation == null ? null : new HexByte((byte)this.Operation),
                Attribute = this.Attribute == null ? null : (PCL6AttributeAndValue)this.Attribute.Clone(),
                OnlyApplyOnce = this.OnlyApplyOnce
            };
        }
    }
}
