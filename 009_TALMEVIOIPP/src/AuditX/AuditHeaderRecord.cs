using System.Collections.Generic;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.AuditX
{
    /// <summary>
    /// First record of an audit stream: the caller's operation attributes followed by one global
    /// group.
    /// </summary>
    public class AuditHeaderRecord : Message
    {
        /// <summary>
        /// The object to hold all audit data.
        /// </summary>
        public GlobalAuditAttributes GlobalAuditAttributes { get; private set; }

        /// <summary>
        /// Set global attribute-based parameters.
        /// </summary>
        /// <param name="operationAttrs"></param>
        /// <param name="globalAttrs"></param>
        public AuditHeaderRecord(OperationAttributeSet operationAttrs, GlobalAuditAttributes globalAttrs)
            : base(
                operationAttrs)
        {
            // Always written as version 1.0, whatever the operation attributes carry.
            MajorVersion = 1;
            MinorVersion = 0;
            // Not checked for null, and a null value would still be added to the groups to encode.
            GlobalAuditAttributes = globalAttrs;
        }

        /// <summary>
        /// Get all top level attribute sets to be encoded. This method can be
        /// overridden by subclasses to add to the top level groups.
        /// </summary>
        /// <returns></returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> groupsToEncode = base.GetGroupsToEncode();
            // The global group is added after the base groups, so it is always the last group
            // encoded.
            groupsToEncode.Add(GlobalAuditAttributes);
            return groupsToEncode;
        }
    }
}
