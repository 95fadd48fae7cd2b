/*
 * Builds a VPSX get-job-attributes request for the job at the given URI, with an optional charset
 * and natural language passed to the base.
 */
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX;

public class JobAttributesRequest : BaseJobRequest
{
    public JobAttributesRequest(Uri uri, string? charset = null, string? naturalLang = null) :
        base(uri, Operation.VpsxGetJobAttrs, charset, naturalLang)
    {
    }
}
