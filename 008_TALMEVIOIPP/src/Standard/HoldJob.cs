/*
 * Builds a hold-job request whose operation group registers job-hold-until as a keyword, with
 * string constants for the keyword values a caller can pass.
 */
using System;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class HoldJobRequest : BaseJobRequest
   {
      /// <summary>
      /// JobHoldUntil does not check its value against these constants; any string, including one
      /// outside this list, is stored as given.
      /// </summary>
      public const string NoHold = "no-hold";
      public const string IndefiniteHold = "indefinite";
      public const string HoldUntilDay = "day-time";
      public const string HoldUntilEvening = "evening";
      public const string HoldUntilNight = "night";
      public const string HoldUntilWeekend = "weekend";
      public const string HoldUntilSecondShift = "second-shift";
      public const string HoldUntilThirdShift = "third-shift";

      /// <summary>
      /// Passes null charset and language; the operation group is a HoldJobOperationsAttrSet, so
      /// "job-hold-until" is registered as a keyword.
      /// </summary>
      public HoldJobRequest(Uri uri)
         : base(Operation.HoldJob, new HoldJobOperationsAttrSet(uri, null, null))
      {
      }

      public string JobHoldUntil
      {
         // The key string matches the prototype that HoldJobOperationsAttrSet registers below, and
         // that registration happens after the base set has added printer-uri and job-id.
         get { return OperationAttributes.GetText("job-hold-until"); }
         set { OperationAttributes.SetValue("job-hold-until", value); }
      }
   }

   internal sealed class HoldJobOperationsAttrSet : JobOperationAttributeSet
   {
      #region Constructors

      public HoldJobOperationsAttrSet(Uri uri, string charset, string naturalLang)
         : base(uri, charset, naturalLang)
      {
         RegisterPrototypes(new IAttribute[] {
            TextAttribute.Prototype("job-hold-until", ValueTag.Keyword)
         });
      }

      #endregion
   }
}
