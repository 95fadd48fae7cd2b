/*
 * Base for PCL6 transforms bound to one operator ID. Both constructors store that ID as a byte,
 * GetOperations reports only it, and subclasses supply TryToApply.
 */
using System.Collections.Generic;

using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    public abstract class AbstractSingleOperationPCL6Transform : IPCL6Transform
    {
        public byte OperatorID { get; private set; }
        /// <summary>
        /// Defaults to false, so the transform stays active for every matching operation.
        /// </summary>
        public bool OnlyApplyOnce { get; set; } = false;

        protected AbstractSingleOperationPCL6Transform(byte operator_)
        {
            OperatorID = operator_;
        }
        protected AbstractSingleOperationPCL6Transform(PCL6OperatorID operator_)
        {
            OperatorID = (byte)operator_;
        }

        public IEnumerable<byte> GetOperations()
        {
            return new List<byte>() { OperatorID };
        }

        public abstract bool TryToApply(PCL6Operation operation_);
    }
}
