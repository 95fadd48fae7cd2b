using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX.PPQ
{
    /// <summary>
    /// Request to notify the server that the personal queue job was printed.
    /// </summary>
    public class StartPPQDownloadPrintedRequest : BaseServerRequest
    {
        /// <summary>
        /// The job attributes sent with the request
        /// </summary>
        public PPQJobAttributes JobAttrs { get; }

        /// <summary>
        /// Gets and sets the printer name.
        /// </summary>
        public string Printer
        {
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
        /// Constructs a new StartPPQDownloadPrintedRequest.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="jobAttrs"></param>
        /// <param name="charset"></param>
        /// <param name="naturalLang"></param>
        public StartPPQDownloadPrintedRequest(System.Uri uri, PPQJobAttributes jobAttrs = null, string charset = null, string naturalLang = null)
            : base(Operation.VpsxStartPPQDownloadPrinted, new StartPPQDownloadPrintedOperationAttrSet(uri, charset, naturalLang))
        {
            // JobAttrs is never null, so CreateGroup and GetGroupsToEncode can use it without a
            // null check.
            JobAttrs = jobAttrs == null ? new PPQJobAttributes() : jobAttrs;
        }

        /// <summary>
        /// When decoding hands over a job-attributes group, it is filled into the same JobAttrs
        /// instance rather than into a new set.
        /// </summary>
        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return JobAttrs;
            }

            return base.CreateGroup(tag);
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            // The base groups come first, which keeps the operation attributes ahead of the job
            // attributes in the encoded message.
            List<IAttributeSet> groups = base.GetGroupsToEncode();
            
            // The job-attributes group is appended only when it holds at least one attribute, so a
            // request with no job values carries no empty group.
            if (JobAttrs.HasAttributes)
            {
                groups.Add(JobAttrs);
            }

            return groups;
        }

        /// <summary>
        /// Same four text attributes as StartPPQDownloadRequest, so the printed notice can carry
        /// the identifiers of the downloaded job.
        /// </summary>
        private sealed class StartPPQDownloadPrintedOperationAttrSet : ServerOperationAttributeSet
        {
            private static readonly IAttribute[] Prototypes = new IAttribute[] 
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
                TextAttribute.Prototype("personalq", ValueTag.TextNoLang), 
                TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
            };

            public StartPPQDownloadPrintedOperationAttrSet(System.Uri uri, string charset = null, string natLang = null)
                : base(uri, charset, natLang)
            {
                RegisterPrototypes(Prototypes);
            }
        }
    }
}
