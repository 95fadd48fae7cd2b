/*
 * Resume-printer request for a printer URI, with no attributes beyond those the base constructor
 * supplies.
 */
namespace TALMEVIO.IPP.Standard
{
    using System;

    public class ResumePrinterRequest : BasePrinterRequest
    {
        public ResumePrinterRequest(Uri uri, string charset = null, string naturalLang = null)
            : base(uri, Operation.ResumePrinter, charset, naturalLang)
        {
        }
    }
}
