using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.PPQ
{
    /// <summary>
    /// Request to notify the server that the document was cancelled before printing.
    /// </summary>
    public class StartPPQDownloadCancelledRequest : BaseServerRequest
    {
        /// <summary>
        /// Gets and sets the printer name.
        /// </summary>
        public string Printer
        {
            // GetText reads the operation attribute registered under this name; the name must
            // match the prototype declared below or the value will not be typed as that prototype.
            get { return OperationAttributes.GetText("printer"); }
            set { OperationAttributes.SetValue("printer", value); }
        }

        /// <summary>
        /// Gets and sets the recipient username.
        /// </summary>
        public string Recipient
        {
            get { return OperationAttributes.GetText("recipient"); }
            set { OperationAttributes.SetValue("recipient", value); }
        }

        /// <summary>
        /// Gets and sets the personal queue name.
        /// </summary>
        public string PersonalQ
        {
            get { return OperationAttributes.GetText("personalq"); }
            set { OperationAttributes.SetValue("personalq", value); }
        }

        /// <summary>
        /// Gets and sets the global job identifier.
        /// </summary>
        public string GlobalId
        {
            get { return OperationAttributes.GetText("globalid"); }
            set { OperationAttributes.SetValue("globalid", value); }
        }

        /// <summary>
        /// Gets and sets the reason the document was cancelled.
        /// </summary>
        public string CancelReason
        {
            get { return OperationAttributes.GetText("cancel-reason"); }
            set { OperationAttributes.SetValue("cancel-reason", value); }
        }

        /// <summary>
        /// Constructs a new StartPPQDownloadCancelledRequest.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="charset"></param>
        /// <param name="naturalLang"></param>
        public StartPPQDownloadCancelledRequest(System.Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.VpsxStartPPQDownloadCancelled, new StartPPQDownloadCancelledOperationAttrSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// Declares which operation attributes this request may carry, each sent as text without a
        /// language tag, in addition to whatever ServerOperationAttributeSet supplies from uri,
        /// charset and natLang.
        /// </summary>
        private sealed class StartPPQDownloadCancelledOperationAttrSet : ServerOperationAttributeSet
        {
            private static readonly IAttribute[] Prototypes = new IAttribute[] 
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
                TextAttribute.Prototype("personalq", ValueTag.TextNoLang),
                TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
                TextAttribute.Prototype("cancel-reason", ValueTag.TextNoLang)
            };

            public StartPPQDownloadCancelledOperationAttrSet(System.Uri uri, string charset = null, string natLang = null)
                : base(uri, charset, natLang)
            {
                // Registration in the constructor means every instance knows these names before
                // any property setter writes to them.
                RegisterPrototypes(Prototypes);
            }
        }
    }
}
