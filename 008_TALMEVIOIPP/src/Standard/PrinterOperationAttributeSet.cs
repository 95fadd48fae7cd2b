/*
 * Operation-attribute set for printer-targeted requests. It passes the name printer-uri to the
 * base and stores the given URI, throwing on null.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;

    public class PrinterOperationAttributeSet : OperationAttributeSet
    {
        public PrinterOperationAttributeSet(Uri uri, string charset = null, string naturalLang = null)
            : base("printer-uri", charset, naturalLang)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri), "Cannot create a printer request without a URI");
        }
    }
}
