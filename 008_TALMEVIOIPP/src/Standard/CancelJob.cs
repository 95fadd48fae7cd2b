/*
 * Builds a cancel-job request whose operation group is a CancelJobOperationsAttrSet, so the
 * optional "message" attribute is known as a text value without language before Message reads or
 * writes it.
 */
using System;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class CancelJobRequest : BaseJobRequest
   {
      public CancelJobRequest(Uri uri, string charset = null, string naturalLang = null)
         : base(Operation.CancelJob, new CancelJobOperationsAttrSet(uri, charset, naturalLang))
      {
      }

      public string Message
      {
         get { return OperationAttributes.GetText("message"); }
         set { OperationAttributes.SetValue("message", value); }
      }
   }

   #region Support classes

   internal sealed class CancelJobOperationsAttrSet : JobOperationAttributeSet
   {
      #region Constructors

      public CancelJobOperationsAttrSet(Uri uri, string charset, string naturalLang)
         : base(uri, charset, naturalLang)
      {
         // The prototype ties "message" to ValueTag.TextNoLang, and the Message property on the
         // request uses this same key string.
         RegisterPrototypes(new IAttribute[] {
            TextAttribute.Prototype("message", ValueTag.TextNoLang)
         });
      }

      #endregion
   }

   #endregion
}
