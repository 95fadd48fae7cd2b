/*
 * Builds a get-printer-attributes request that may carry a document-format MIME type, and a
 * response that holds printer attributes plus job template attributes. Printer groups and job
 * groups each map to one fixed object. Encoding writes the base groups, then the printer group,
 * and then the template group only if it holds at least one attribute.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class GetPrinterAttributesRequest : BasePrinterRequest
   {
      public GetPrinterAttributesRequest(Uri uri, string charset = null, string naturalLang = null)
         : base(Operation.GetPrinterAttributes, new GetPrinterOperationsAttrSet(uri, charset, naturalLang))
      {
      }


      public string DocumentFormat
      {
         get { return OperationAttributes.GetText("document-format"); }
         set { OperationAttributes.SetValue("document-format", value); }
      }
   }

   #region Support classes

   internal sealed class GetPrinterOperationsAttrSet : PrinterOperationAttributeSet
   {
      #region Constructors

      public GetPrinterOperationsAttrSet(Uri uri, string charset, string naturalLang)
         : base(uri, charset, naturalLang)
      {
         // document-format is typed as a MIME type, and the DocumentFormat property on the request
         // reads and writes this key.
         RegisterPrototypes(new IAttribute[] {
            TextAttribute.Prototype("document-format", ValueTag.MimeType)
         });
      }

      #endregion
   }

   #endregion
    
   public class GetPrinterAttributesResponse : Response
   {
      public PrinterAttributes Printer { get; private set;} = new PrinterAttributes();

      public JobTemplateAttributes JobTemplate { get; private set;} = new JobTemplateAttributes();

      #region Constructors

      public GetPrinterAttributesResponse() : base()
      {
      }

      #endregion

      #region Response Overrides

      public override IAttributeSet CreateGroup(DelimiterTag tag)
      {
         if (tag == DelimiterTag.PrinterAttrs) return Printer;
         // A JobAttrs group in this reply is read into JobTemplate rather than a JobAttributes, so
         // only the template prototypes are registered for it.
         if (tag == DelimiterTag.JobAttrs) return JobTemplate;
         return base.CreateGroup(tag);
      }

      public override List<IAttributeSet> GetGroupsToEncode()
      {
         var result = base.GetGroupsToEncode();
         result.Add(Printer);
         // Example: with an empty JobTemplate, the encoded list is the base groups followed by
         // Printer alone; Printer is added even when it is empty.
         if (JobTemplate.Count() > 0) result.Add(JobTemplate);
         return result;
      }
      #endregion
   }
}
