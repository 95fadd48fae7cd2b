using System.Collections.Generic;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.AuditX
{
    /// <summary>
    /// One audit record holding a single job group of type T, for example the gateway or Windows
    /// job attributes.
    /// </summary>
    public class AuditRecord<T> : Message where T : JobAttributeSet
    {
        /// <summary>
        /// The object to hold all audit data.
        /// </summary>
        public T Attributes { get; private set; }

        /// <summary>
        /// Set job attribute-based parameters.
        /// </summary>
        /// <param name="job">The attribute set for this job.</param>
        public AuditRecord(T job)
            : base(
                new OperationAttributeSet(null, null))
        {
            MajorVersion = 1;
            MinorVersion = 0;
            Attributes = job;
        }

        /// <summary>
        /// Get all top level attribute sets to be encoded. This method can be
        /// overridden by subclasses to add to the top level groups.
        /// </summary>
        /// <returns></returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            // Deliberately skips the base groups, so a record carries only the job attributes.
            return new List<IAttributeSet> { Attributes };
        }
    }
}
