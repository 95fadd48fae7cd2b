using System;

using TALMEVIO.Logging;
using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    /// <summary>
    /// For a given PCL6 operation code, replaces one or more attributes matching the pattern
    /// defined in the find section of the transform with the definition of the replacement
    /// section. If individual properties are defined they are overridden, and so must be
    /// unset if they are not desired.
    /// </summary>
    public class PCL6ReplaceAttributeTransform : AbstractSingleOperationPCL6Transform
    {
        /// <summary>
        /// Find is a pattern as in IsMatch; every matching attribute on the operation is changed in
        /// place.
        /// </summary>
        private PCL6Attribute _findAttr = null;
        private PCL6Attribute _replaceAttr = null;

        public PCL6ReplaceAttributeTransform(byte operator_, PCL6Attribute find_, PCL6Attribute replace_) : base(operator_)
        {
            _findAttr = find_;
            _replaceAttr = replace_;
        }
        public PCL6ReplaceAttributeTransform(PCL6OperatorID operator_, PCL6Attribute find_, PCL6Attribute replace_) : base(operator_)
        {
            _findAttr = find_;
            _replaceAttr = replace_;
        }

        public override bool TryToApply(PCL6Operation operation_)
        {
            // Shouldn't get this, but just to be safe check.
            if (_findAttr == null || _replaceAttr == null)
                return false;

            if (operation_ == null || operation_.Attributes == null || operation_.Attributes.Count == 0)
                return false;

            bool applied = false;
            foreach (PCL6Attribute test in operation_.Attributes)
            {
                if (_findAttr.IsMatch(test))
                {
                    Log.Trace(() => $"Found matching PCL6 attribute to replace - Operation ({OperatorID:x2}), Attribute ({test.RawID:x2})");

                    // A zero RawID in the replacement means keep the matched attribute's ID.
                    if (_replaceAttr.RawID != 0)
                    {
                        test.RawID = _replaceAttr.RawID;
                        test.ID = _replaceAttr.ID;
                    }

                    // A null replacement value keeps the matched value, so a rename alone is
                    // possible.
                    if (_replaceAttr.Value != null)
                    {
                        // The value object is assigned by reference, so every replaced attribute
                        // shares it.
                        test.Value = _replaceAttr.Value;
                    }

                    applied = true;
                }
            }

            return applied;
        }
    }
}
