/*
 * Purge-jobs request for a printer URI, built entirely by the base constructor with no extra
 * attributes.
 */
namespace TALMEVIO.IPP.Standard
{
    using System;

    public class PurgeJobsRequest : BasePrinterRequest
    {
        public PurgeJobsRequest(Uri uri, string charset = null, string naturalLang = null)
            : base(uri, Operation.PurgeJobs, charset, naturalLang)
        {
        }
    }
}
