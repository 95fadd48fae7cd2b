using System;

namespace TALMEVIO.IPP.Standard
{
    /// <summary>
    /// Both constructors hand the operation and a JobOperationAttributeSet to the Request base.
    /// </summary>
    public abstract class BaseJobRequest : Request
    {
        /// <summary>
        /// Create a new print job IPP request instance.
        /// </summary>
        /// <param name="uri">The fully qualified destination uri.</param>
        /// <param name="operation">The IPP request operation value.</param>
        /// <param name="charset">The natural langauge character set identifier.</param>
        /// <param name="naturalLang">The natural language identifier of the request.</param>
        public BaseJobRequest(Uri uri, Operation operation, string? charset = null, string? naturalLang = null)
            : base(operation, new JobOperationAttributeSet(uri, charset, naturalLang)) { }

        /// <summary>
        /// Lets derived types supply a ready-made attribute set instead of one built from uri,
        /// charset and language.
        /// </summary>
        protected BaseJobRequest(Operation operation, JobOperationAttributeSet attrSet) : base(operation, attrSet)
        {
        }
    }
}
