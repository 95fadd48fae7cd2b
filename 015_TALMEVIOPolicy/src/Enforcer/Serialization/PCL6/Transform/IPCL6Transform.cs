using System.Collections.Generic;
using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    /// <summary>
    /// Interface all PCL6 transforms must support
    /// </summary>
    public interface IPCL6Transform
    {
        /// <summary>
        /// Determine whether the transform only needs to be applied once per job.
        /// For example, some configuration options, once set, remain there for
        /// the remainder of the job, so it only has to run once
        /// </summary>
        bool OnlyApplyOnce
        {
            // When true, the transform is meant to run only until it first succeeds for a job,
            // since the setting it writes stays in effect for the rest of the job.
            get;
            set;
        }


        /// <summary>
        /// Apply the transform to this operation if necessary
        /// </summary>
        /// <param name="operation_">The operation to check</param>
        /// <returns>True iff we applied the change</returns>
        bool TryToApply(PCL6Operation operation_);

        /// <summary>
        /// Get the bytes necessary to construct this transform, to be injected into the
        /// output stream
        /// </summary>
        /// <returns>The bytes for a valid PCL6 operation</returns>
        IEnumerable<byte> GetOperations();
    }
}
