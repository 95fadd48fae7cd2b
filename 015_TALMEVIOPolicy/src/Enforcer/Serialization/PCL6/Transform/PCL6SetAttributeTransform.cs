/*
 * Ensures an operation carries an attribute with the configured raw ID, either overwriting the
 * value of an existing one or appending the configured attribute.
 */
using System.Linq;

using TALMEVIO.Logging;
using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    public class PCL6SetAttributeTransform : AbstractSingleOperationPCL6Transform
    {
        private PCL6Attribute _attr = null;

        public PCL6SetAttributeTransform(byte operator_, PCL6Attribute attr_) : base(operator_)
        {
            _attr = attr_;
        }
        public PCL6SetAttributeTransform(PCL6OperatorID operator_, PCL6Attribute attr_) : base(operator_)
        {
            _attr = attr_;
        }

        public override bool TryToApply(PCL6Operation operation_)
        {
            // This shouldn't happen because of how we build the transform hash table,
            if (_attr == null || _attr.Value == null)
                return false;

            // An empty attribute list passes this check and leads to an append.
            if (operation_ == null || operation_.Attributes == null)
                return false;

            // Only the first attribute with this raw ID is updated, and any later duplicates keep
            // their values.
            PCL6Attribute match = operation_.Attributes.FirstOrDefault(a => a.RawID == _attr.RawID);
            if (match != null)
            {
                Log.Trace(() => $"Found matching PCL6 attribute for update - Operation ({OperatorID:x2}), Attribute ({match.RawID:x2})");
                match.Value = _attr.Value;
            }
            else
            {
                // The configured instance itself is added, so every operation it is appended to
                // shares that object.
                operation_.Attributes.Add(_attr);
            }

            // Returning true on both update and append means that, with OnlyApplyOnce,
            // ApplyTransforms drops it after the first operation it reaches.
            return true;
        }
    }
}
