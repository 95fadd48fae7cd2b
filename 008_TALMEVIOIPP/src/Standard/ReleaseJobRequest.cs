/*
 * Release-job request whose operation attributes come from ReleaseJobOperationsAttrSet. The
 * Message property reads and writes the message attribute that set registers.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;

    public class ReleaseJobRequest : BaseJobRequest
    {
        public ReleaseJobRequest(Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.ReleaseJob, new ReleaseJobOperationsAttrSet(uri, charset, naturalLang))
        {
        }

        public string Message
        {
            get => OperationAttributes.GetText("message");
            set => OperationAttributes.SetValue("message", value);
        }
    }
}
