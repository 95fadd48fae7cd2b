/*
 * Builds a pause-printer request through the base constructor, with no operation attributes beyond
 * what the base sets up.
 */
using System;

namespace TALMEVIO.IPP.Standard
{
   public class PausePrinterRequest : BasePrinterRequest
   {
      public PausePrinterRequest(Uri uri, string charset = null, string naturalLang = null)
         : base(uri, Operation.PausePrinter, charset, naturalLang)
      {
      }
   }
}
