/*
 * Defines the operation group shared by requests that target a single job, plus two attribute sets
 * for job data. JobOperationAttributeSet rejects a null URI, stores the URI it is given, and adds
 * printer-uri and job-id to what its base registers; subclasses such as the hold and cancel sets
 * then add their own names. JobResponseAttributes is a six-name subset of JobAttributes, and
 * JobTemplateAttributes is the template subset. Both of these register a static prototype table in
 * each instance.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class JobOperationAttributeSet : OperationAttributeSet
   {
      #region Constructors

      /// <summary>
      /// charset and natLang default to null and are passed to the base along with the attribute
      /// name "job-uri".
      /// </summary>
      public JobOperationAttributeSet(Uri uri, string charset = null, string natLang = null)
         : base("job-uri", charset, natLang)
      {
         // A null uri throws ArgumentNullException here, after the base constructor has already
         // run; otherwise the URI goes into the inherited Uri property.
         Uri = uri ?? throw new ArgumentNullException("uri", "Cannot create a job request without a URI");
         // printer-uri and job-id are registered in two separate calls, and a subclass constructor
         // registers its own prototypes only after both, as HoldJobOperationsAttrSet does with
         // job-hold-until.
         RegisterPrototypes(new IAttribute[] {
            UriAttribute.Prototype("printer-uri")
         });
         RegisterPrototypes(new IAttribute[] {
            IntegerAttribute.Prototype("job-id", ValueTag.Integer)
         });
      }

      #endregion

      #region IPP Attributes

      public Uri PrinterUri
      {
         get { return GetUri("printer-uri"); }
         set { SetValue("printer-uri", value); }
      }

      /// <summary>
      /// Reads 0 when job-id has not been set, because 0 is the default handed to GetInt.
      /// </summary>
      public int JobId
      {
         get { return GetInt("job-id", 0); }
         set { SetValue("job-id", value); }
      }
      #endregion
   }

   /// <summary>
   /// Each property here also exists in JobAttributes with the same key, tag and default.
   /// </summary>
   public class JobResponseAttributes : JobAttributeSet
   {
      /// <summary>
      /// Six entries, a subset of the JobAttributes table with identical names and tags, shared by
      /// all instances.
      /// </summary>
      private static IAttribute[] _prototypes = new IAttribute[] {
         UriAttribute.Prototype("job-uri"),
         IntegerAttribute.Prototype("job-id", ValueTag.Integer),
         EnumAttribute<JobStateCode>.Prototype<JobStateCode>("job-state", JobStateCode.Unknown, ValueTag.Enum),
         TextListAttribute.Prototype("job-state-reasons", ValueTag.Keyword),
         TextAttribute.Prototype("job-state-message", ValueTag.TextNoLang),
         IntegerAttribute.Prototype("number-of-intervening-jobs", ValueTag.Integer)
      };

      #region Constructors

      public JobResponseAttributes()
      {
         RegisterPrototypes(_prototypes);
      }

      #endregion

      #region Job Description Attributes

      public Uri JobUri
      {
         get { return GetUri("job-uri"); }
         set { SetValue("job-uri", value); }
      }

      public int JobId
      {
         get { return GetInt("job-id", 0); }
         set { SetValue("job-id", value); }
      }

      /// <summary>
      /// An absent job-state reads as JobStateCode.Unknown.
      /// </summary>
      public JobStateCode JobState
      {
         get { return GetEnum<JobStateCode>("job-state", JobStateCode.Unknown); }
         set { SetValue("job-state", value); }
      }

      public IReadOnlyList<string> JobStateReasons
      {
         get { return GetTextList("job-state-reasons"); }
         set { SetValue("job-state-reasons", value); }
      }

      public string JobStateMessage
      {
         get { return GetText("job-state-message"); }
         set { SetValue("job-state-message", value); }
      }

      public int NumberOfInterveningJobs
      {
         get { return GetInt("number-of-intervening-jobs", 0); }
         set { SetValue("number-of-intervening-jobs", value); }
      }
      #endregion
   }

   /// <summary>
   /// Holds the template settings alone; GetPrinterAttributesResponse decodes a JobAttrs group into
   /// this type, so only these names are registered for that group.
   /// </summary>
   public class JobTemplateAttributes : JobAttributeSet
   {
      /// <summary>
      /// Static and shared, and kept equal to the template part of the JobAttributes table so that
      /// both classes type these names alike.
      /// </summary>
      private static IAttribute[] _prototypes = new IAttribute[] {
         IntegerAttribute.Prototype("job-priority", ValueTag.Integer),
         TextAttribute.Prototype("job-hold-until", ValueTag.Keyword),
         TextAttribute.Prototype("job-sheets", ValueTag.Keyword),
         TextAttribute.Prototype("multiple-document-handling", ValueTag.Keyword),
         IntegerAttribute.Prototype("copies", ValueTag.Integer),
         EnumListAttribute<FinishingCode>.Prototype<FinishingCode>("finishings", FinishingCode.Unknown, ValueTag.Enum),
         IntegerRangeListAttribute.Prototype("page-ranges", ValueTag.RangeOfInteger),
         TextAttribute.Prototype("sides", ValueTag.Keyword),
         IntegerAttribute.Prototype("number-up", ValueTag.Integer),
         EnumAttribute<OrientationCode>.Prototype<OrientationCode>("orientation-requested", OrientationCode.Unknown, ValueTag.Enum),
         TextAttribute.Prototype("media", ValueTag.Keyword),
         ResolutionAttribute.Prototype("printer-resolution", ValueTag.Resolution),
         EnumAttribute<PrintQualityCode>.Prototype<PrintQualityCode>("print-quality", PrintQualityCode.Unknown, ValueTag.Enum)
      };

      #region Constructors

      public JobTemplateAttributes()
      {
         RegisterPrototypes(_prototypes);
      }

      #endregion

      #region Job Template Attributes

      public int JobPriority
      {
         get { return GetInt("job-priority", 0); }
         set { SetValue("job-priority", value); }
      }

      public string JobHoldUntil
      {
         get { return GetText("job-hold-until"); }
         set { SetValue("job-hold-until", value); }
      }

      public string JobSheets
      {
         get { return GetText("job-sheets"); }
         set { SetValue("job-sheets", value); }
      }

      public string MultipleDocumentHandling
      {
         get { return GetText("multiple-document-handling"); }
         set { SetValue("multiple-document-handling", value); }
      }

      /// <summary>
      /// An absent copies reads as 0.
      /// </summary>
      public int Copies
      {
         get { return GetInt("copies", 0); }
         set { SetValue("copies", value); }
      }

      public IReadOnlyList<FinishingCode> Finishings
      {
         get { return GetEnumList<FinishingCode>("finishings"); }
         set { SetValue("finishings", value); }
      }

      /// <summary>
      /// A list of IntegerRange values under one name, tagged RangeOfInteger.
      /// </summary>
      public IReadOnlyList<IntegerRange> PageRanges
      {
         get { return GetIntRangeList("page-ranges"); }
         set { SetValue("page-ranges", value); }
      }

      public string Sides
      {
         get { return GetText("sides"); }
         set { SetValue("sides", value); }
      }

      public int NumberUp
      {
         get { return GetInt("number-up", 0); }
         set { SetValue("number-up", value); }
      }

      public OrientationCode OrientationRequested
      {
         get { return GetEnum<OrientationCode>("orientation-requested", OrientationCode.Unknown); }
         set { SetValue("orientation-requested", value); }
      }

      public string Media
      {
         get { return GetText("media"); }
         set { SetValue("media", value); }
      }

      public Resolution PrinterResolution
      {
         get { return GetResolution("printer-resolution"); }
         set { SetValue("printer-resolution", value); }
      }

      public PrintQualityCode PrintQuality
      {
         get { return GetEnum<PrintQualityCode>("print-quality", PrintQualityCode.Unknown); }
         set { SetValue("print-quality", value); }
      }
      #endregion
   }
}
