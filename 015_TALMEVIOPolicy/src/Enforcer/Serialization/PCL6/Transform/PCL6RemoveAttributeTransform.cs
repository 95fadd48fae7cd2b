/*
 * Strips from an operation every attribute matching a pattern through IsMatch: the same raw ID
 * and, when the pattern has a value, an equal value.
 */
using TALMEVIO.Logging;
using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    public class PCL6RemoveAttributeTransform : AbstractSingleOperationPCL6Transform
    {
        private PCL6Attribute _removeAttr = null;

        public PCL6RemoveAttributeTransform(byte operator_, PCL6Attribute attr_) : base(operator_)
        {
            _removeAttr = attr_;
        }
        public PCL6RemoveAttributeTransform(PCL6OperatorID operator_, PCL6Attribute attr_) : base(operator_)
        {
            _removeAttr = attr_;
        }

        public override bool TryToApply(PCL6Operation operation_)
        {
            if (_removeAttr == null)
                return false;

            if (operation_ == null || operation_.Attributes == null || operation_.Attributes.Count == 0)
                return false;

            bool applied = false;
            // Walking backwards keeps RemoveAt from shifting unvisited entries. Removing index 3
            // of five leaves indices 0 to 2 in place.
            for (int i = operation_.Attributes.Count - 1; i >= 0; i--)
            {
                PCL6Attribute test = operation_.Attributes[i];

                if (_removeAttr.IsMatch(test))
                { 
                    Log.Trace(() => $"Found matching PCL6 attribute for removal - Operation ({OperatorID:x2}), Attribute ({test.RawID:x2})");
                    operation_.Attributes.RemoveAt(i);
                    applied = true;
                }
            }

            // True only when at least one attribute was removed. A null pattern, or a null or
            // empty attribute list, yields false.
            return applied;
        }
    }
}
