/*
 * Builds a Cancel-Job request whose operation attributes also take text "message" and "origin"
 * values. The constructor passes its own attribute set, which registers prototypes for those two
 * names, and the two properties then read and write them by name.
 */
using TALMEVIO.IPP.Standard;
using System;


namespace TALMEVIO.IPP.VPSX
{
    /// <summary>
    /// Vendor specific IPP extension to the Cancel-Job request that notifies someone why a request was cancelled
    /// </summary>
    public class CancelJobRequest : BaseJobRequest
    {

        public CancelJobRequest(Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.CancelJob, new VpsxCancelJobOperationAttrSet(uri, charset, naturalLang))
        {
        }

        public string Message { get { return OperationAttributes.GetText("message"); } set { OperationAttributes.SetValue("message", value); } }
        public string Origin { get { return OperationAttributes.GetText("origin"); } set { OperationAttributes.SetValue("origin", value); } }
    }

    internal sealed class VpsxCancelJobOperationAttrSet : JobOperationAttributeSet
    {
        public VpsxCancelJobOperationAttrSet(Uri uri, string charset, string naturalLang) : base(uri, charset, naturalLang)
        {
            RegisterPrototypes(_prototypes);
        }

        /// <summary>
        /// Static, so every instance registers the same array; each entry declares text with no
        /// language.
        /// </summary>
        private static TALMEVIO.IPP.Attributes.IAttribute[] _prototypes =
        {
            TALMEVIO.IPP.Attributes.TextAttribute.Prototype("message", ValueTag.TextNoLang),
            TALMEVIO.IPP.Attributes.TextAttribute.Prototype("origin", ValueTag.TextNoLang)

        };

    }
}
