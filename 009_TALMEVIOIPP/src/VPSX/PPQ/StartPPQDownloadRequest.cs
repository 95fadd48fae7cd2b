using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.PPQ
{
    /// <summary>
    /// Parameters for a personal queue download request.
    /// </summary>
    public class StartPPQDownloadRequest : BaseServerRequest
    {
        /// <summary>
        /// Gets and sets the printer to download to
        /// </summary>
        public string Printer
        {
            get { return OperationAttributes.GetText("printer"); }
            set { OperationAttributes.SetValue("printer", value); }
        }

        /// <summary>
        /// Gets and sets the recipient username
        /// </summary>
        public string Recipient
        {
            get { return OperationAttributes.GetText("recipient"); }
            set { OperationAttributes.SetValue("recipient", value); }
        }

        /// <summary>
        /// Gets and sets the personal queue name
        /// </summary>
        public string PersonalQ
        {
            get { return OperationAttributes.GetText("personalq"); }
            set { OperationAttributes.SetValue("personalq", value); }
        }

        /// <summary>
        /// Gets and sets the global job identifier
        /// </summary>
        public string GlobalId
        {
            get { return OperationAttributes.GetText("globalid"); }
            set { OperationAttributes.SetValue("globalid", value); }
        }

        /// <summary>
        /// Constructs a new StartPPQDownloadRequest.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="charset"></param>
        /// <param name="naturalLang"></param>
        public StartPPQDownloadRequest(System.Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.VpsxStartPPQDownload, new StartPPQDownloadOperationAttrSet(uri, charset, naturalLang))
        {

        }

        /// <summary>
        /// The four identifying attributes here match the ones used by the printed and cancelled
        /// notices for the same job.
        /// </summary>
        private sealed class StartPPQDownloadOperationAttrSet : ServerOperationAttributeSet
        {
            private static readonly IAttribute[] Prototypes = new IAttribute[]
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
                TextAttribute.Prototype("personalq", ValueTag.TextNoLang),
                TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
            };

            public StartPPQDownloadOperationAttrSet(System.Uri uri, string charset = null, string natLang = null)
                : base(uri, charset, natLang)
            {
                // Prototypes are shared statically by all instances and registered once per
                // attribute set when it is constructed.
                RegisterPrototypes(Prototypes);
            }
        }
    }
}
