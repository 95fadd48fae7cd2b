/*
 * Holds one job's attributes as read from or written to a job-attributes group: the description
 * attributes a printer reports plus the job template settings. A static prototype table fixes each
 * attribute's name and value tag, and the constructor registers it. Every property then reads and
 * writes its entry by that same name through the inherited getters and SetValue. Integer getters
 * are handed 0 and enum getters Unknown as their defaults.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class JobAttributes : JobAttributeSet
   {
      /// <summary>
      /// Shared by all instances, and each entry pairs a name with a value tag; the property keys
      /// below must match these strings exactly. The entries from job-priority to print-quality
      /// repeat the JobTemplateAttributes table name for name and tag for tag, and keeping the two
      /// tables equal keeps both classes typing those attributes alike.
      /// </summary>
      private static IAttribute[] _prototypes = new IAttribute[] {
         UriAttribute.Prototype("job-uri"),
         IntegerAttribute.Prototype("job-id", ValueTag.Integer),
         UriAttribute.Prototype("job-printer-uri"),
         UriAttribute.Prototype("job-more-info"),
         TextAttribute.Prototype("job-name", ValueTag.NameNoLang),
         TextAttribute.Prototype("job-originating-user-name", ValueTag.NameNoLang),
         EnumAttribute<JobStateCode>.Prototype<JobStateCode>("job-state", JobStateCode.Unknown, ValueTag.Enum),
         TextListAttribute.Prototype("job-state-reasons", ValueTag.Keyword),
         TextAttribute.Prototype("job-state-message", ValueTag.TextNoLang),
         TextListAttribute.Prototype("job-detailed-status-messages", ValueTag.TextNoLang),
         TextListAttribute.Prototype("job-document-access-errors", ValueTag.TextNoLang),
         IntegerAttribute.Prototype("number-of-documents", ValueTag.Integer),
         TextAttribute.Prototype("output-device-assigned", ValueTag.NameNoLang),
         IntegerAttribute.Prototype("time-at-creation", ValueTag.Integer),
         IntegerAttribute.Prototype("time-at-processing", ValueTag.Integer),
         IntegerAttribute.Prototype("time-at-completed", ValueTag.Integer),
         IntegerAttribute.Prototype("job-printer-up-time", ValueTag.Integer),
         DateTimeAttribute.Prototype("date-time-at-creation"),
         DateTimeAttribute.Prototype("date-time-at-processing"),
         DateTimeAttribute.Prototype("date-time-at-completed"),
         IntegerAttribute.Prototype("number-of-intervening-jobs", ValueTag.Integer),
         TextAttribute.Prototype("job-message-from-operator", ValueTag.TextNoLang),
         IntegerAttribute.Prototype("job-k-octets", ValueTag.Integer),
         IntegerAttribute.Prototype("job-impressions", ValueTag.Integer),
         IntegerAttribute.Prototype("job-media-sheets", ValueTag.Integer),
         IntegerAttribute.Prototype("job-k-octets-processed", ValueTag.Integer),
         IntegerAttribute.Prototype("job-impressions-completed", ValueTag.Integer),
         IntegerAttribute.Prototype("job-media-sheets-completed", ValueTag.Integer),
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

      public JobAttributes()
      {
         // Registration runs per instance, so each JobAttributes that GetJobsResponse.CreateGroup
         // creates already knows these names when it is returned.
         RegisterPrototypes(_prototypes);
      }

      #endregion

      #region Job Description Attributes

      /// <summary>
      /// The URI getters take no default argument, unlike the integer getters.
      /// </summary>
      public Uri JobUri
      {
         get { return GetUri("job-uri"); }
         set { SetValue("job-uri", value); }
      }

      /// <summary>
      /// GetInt is handed 0 as its default, so an absent job-id and one sent as 0 read the same.
      /// </summary>
      public int JobId
      {
         get { return GetInt("job-id", 0); }
         set { SetValue("job-id", value); }
      }

      public Uri JobPrinterUri
      {
         get { return GetUri("job-printer-uri"); }
         set { SetValue("job-printer-uri", value); }
      }

      public Uri JobMoreInfo
      {
         get { return GetUri("job-more-info"); }
         set { SetValue("job-more-info", value); }
      }

      public string JobName
      {
         get { return GetText("job-name"); }
         set { SetValue("job-name", value); }
      }

      public string JobOriginatingUserName
      {
         get { return GetText("job-originating-user-name"); }
         set { SetValue("job-originating-user-name", value); }
      }

      /// <summary>
      /// An absent job-state reads as JobStateCode.Unknown, the same value the prototype is built
      /// with.
      /// </summary>
      public JobStateCode JobState
      {
         get { return GetEnum<JobStateCode>("job-state", JobStateCode.Unknown); }
         set { SetValue("job-state", value); }
      }

      /// <summary>
      /// This is a multi-valued keyword attribute: several reasons sit under one name, and the
      /// setter replaces the whole list.
      /// </summary>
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

      /// <summary>
      /// The prototype types this as TextNoLang, like JobStateMessage, but the value is held as a
      /// list.
      /// </summary>
      public IReadOnlyList<string> JobDetailedStatusMessages
      {
         get { return GetTextList("job-detailed-status-messages"); }
         set { SetValue("job-detailed-status-messages", value); }
      }

      public IReadOnlyList<string> JobDocumentAccessErrors
      {
         get { return GetTextList("job-document-access-errors"); }
         set { SetValue("job-document-access-errors", value); }
      }

      public int NumberOfDocuments
      {
         get { return GetInt("number-of-documents", 0); }
         set { SetValue("number-of-documents", value); }
      }

      public string OutputDeviceAssigned
      {
         get { return GetText("output-device-assigned"); }
         set { SetValue("output-device-assigned", value); }
      }

      /// <summary>
      /// The time-at-* integers and the date-time-at-* values below are stored under separate
      /// names, and neither is derived from the other here.
      /// </summary>
      public int TimeAtCreation
      {
         get { return GetInt("time-at-creation", 0); }
         set { SetValue("time-at-creation", value); }
      }

      public int TimeAtProcessing
      {
         get { return GetInt("time-at-processing", 0); }
         set { SetValue("time-at-processing", value); }
      }

      public int TimeAtCompleted
      {
         get { return GetInt("time-at-completed", 0); }
         set { SetValue("time-at-completed", value); }
      }

      public int JobPrinterUpTime
      {
         get { return GetInt("job-printer-up-time", 0); }
         set { SetValue("job-printer-up-time", value); }
      }

      /// <summary>
      /// GetDateTime takes no default argument, and the value is a DateTimeOffset rather than the
      /// integer that TimeAtCreation holds.
      /// </summary>
      public DateTimeOffset DateTimeAtCreation
      {
         get { return GetDateTime("date-time-at-creation"); }
         set { SetValue("date-time-at-creation", value); }
      }

      public DateTimeOffset DateTimeAtProcessing
      {
         get { return GetDateTime("date-time-at-processing"); }
         set { SetValue("date-time-at-processing", value); }
      }

      public DateTimeOffset DateTimeAtCompleted
      {
         get { return GetDateTime("date-time-at-completed"); }
         set { SetValue("date-time-at-completed", value); }
      }

      public int NumberOfInterveningJobs
      {
         get { return GetInt("number-of-intervening-jobs", 0); }
         set { SetValue("number-of-intervening-jobs", value); }
      }

      public string JobMessageFromOperator
      {
         get { return GetText("job-message-from-operator"); }
         set { SetValue("job-message-from-operator", value); }
      }

      /// <summary>
      /// job-k-octets and job-k-octets-processed are separate entries; nothing here computes one
      /// from the other, and the same holds for the impressions and media-sheets pairs.
      /// </summary>
      public int JobKOctets
      {
         get { return GetInt("job-k-octets", 0); }
         set { SetValue("job-k-octets", value); }
      }

      public int JobImpressions
      {
         get { return GetInt("job-impressions", 0); }
         set { SetValue("job-impressions", value); }
      }

      public int JobMediaSheets
      {
         get { return GetInt("job-media-sheets", 0); }
         set { SetValue("job-media-sheets", value); }
      }

      public int JobKOctetsProcessed
      {
         get { return GetInt("job-k-octets-processed", 0); }
         set { SetValue("job-k-octets-processed", value); }
      }

      public int JobImpressionsCompleted
      {
         get { return GetInt("job-impressions-completed", 0); }
         set { SetValue("job-impressions-completed", value); }
      }

      public int JobMediaSheetsCompleted
      {
         get { return GetInt("job-media-sheets-completed", 0); }
         set { SetValue("job-media-sheets-completed", value); }
      }
      #endregion

      #region Job Template Attributes

      /// <summary>
      /// From here on, the properties mirror JobTemplateAttributes with the same keys and the same
      /// defaults.
      /// </summary>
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
      /// An absent copies reads as 0, not 1, because 0 is the default handed to GetInt.
      /// </summary>
      public int Copies
      {
         get { return GetInt("copies", 0); }
         set { SetValue("copies", value); }
      }

      /// <summary>
      /// The enum list prototype is built with FinishingCode.Unknown, and the getter takes no
      /// default argument.
      /// </summary>
      public IReadOnlyList<FinishingCode> Finishings
      {
         get { return GetEnumList<FinishingCode>("finishings"); }
         set { SetValue("finishings", value); }
      }

      /// <summary>
      /// Each element is an IntegerRange, tagged RangeOfInteger by the prototype table.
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

      /// <summary>
      /// An absent orientation-requested reads as OrientationCode.Unknown.
      /// </summary>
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

      /// <summary>
      /// This value is tagged ValueTag.Resolution, and GetResolution takes no default argument.
      /// </summary>
      public Resolution PrinterResolution
      {
         get { return GetResolution("printer-resolution"); }
         set { SetValue("printer-resolution", value); }
      }

      /// <summary>
      /// An absent print-quality reads as PrintQualityCode.Unknown.
      /// </summary>
      public PrintQualityCode PrintQuality
      {
         get { return GetEnum<PrintQualityCode>("print-quality", PrintQualityCode.Unknown); }
         set { SetValue("print-quality", value); }
      }

      #endregion
   }
}
