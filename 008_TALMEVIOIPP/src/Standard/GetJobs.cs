/*
 * Builds a get-jobs request whose operation group accepts limit, which-jobs and my-jobs, and a
 * response that turns the reply into a list of JobAttributes. When a reply is decoded, each
 * job-attributes group gets a fresh JobAttributes appended to Jobs, so the list keeps the order in
 * which the groups arrive. Encoding writes the base groups first and then every job in that same
 * list order.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard

{
   public class GetJobsRequest : BasePrinterRequest
   {
      public const string COMPLETED_JOBS = "completed";
      public const string NOT_COMPLETED_JOBS = "not-completed";

      public GetJobsRequest(Uri uri, string charset = null, string naturalLang = null)
         : base(Operation.GetJobs, new GetJobsOperationAttrSet(uri, charset, naturalLang))
      {
      }

      #region IPP Attributes

      public int Limit
      {
         // GetInt is handed 0 as its default, so an absent limit reads as 0.
         get { return OperationAttributes.GetInt("limit", 0); }
         set { OperationAttributes.SetValue("limit", value); }
      }

      public string WhichJobs
      {
         get { return OperationAttributes.GetText("which-jobs"); }
         set
         {
            // The comparison is ordinal and case-sensitive: "completed" passes, while "Completed",
            // an empty string or null each throw before anything is stored.
            if (value != COMPLETED_JOBS && value != NOT_COMPLETED_JOBS)
               throw new ArgumentException("which-jobs attribute may only be 'completed' or 'not-completed'");
            OperationAttributes.SetValue("which-jobs", value);
         }
      }

      public bool MyJobs
      {
         // Unlike Limit, the default handed to GetBool here is true, so an absent my-jobs reads as
         // true.
         get { return OperationAttributes.GetBool("my-jobs", true); }
         set { OperationAttributes.SetValue("my-jobs", value); }
      }

      #endregion

      #region Support classes

      private sealed class GetJobsOperationAttrSet : PrinterOperationAttributeSet
      {
         /// <summary>
         /// Static, so every GetJobsOperationAttrSet registers the same prototype instances;
         /// which-jobs is typed as a keyword, which matches the two string constants above.
         /// </summary>
         private static IAttribute[] _prototypes = new IAttribute[] {
            IntegerAttribute.Prototype("limit", ValueTag.Integer),
            TextAttribute.Prototype("which-jobs", ValueTag.Keyword),
            BooleanAttribute.Prototype("my-jobs")
         };

         public GetJobsOperationAttrSet(Uri uri, string charset, string naturalLang)
            : base(uri, charset, naturalLang)
         {
            RegisterPrototypes(_prototypes);
         }
      }

      #endregion
   }

   public class GetJobsResponse : Response
   {
      public List<JobAttributes> Jobs { get; private set;} = new List<JobAttributes>();

      #region Constructors

      public GetJobsResponse() : base()
      {
      }

      #endregion

      #region Response Overrides

      public override IAttributeSet CreateGroup(DelimiterTag tag)
      {
         if (tag == DelimiterTag.JobAttrs)
         {
            // A new object per group is what lets one reply carry many jobs, unlike
            // GetJobAttributesResponse, which reuses a single Job.
            var job = new JobAttributes();
            Jobs.Add(job);
            return job;
         }
         return base.CreateGroup(tag);
      }

      public override List<IAttributeSet> GetGroupsToEncode()
      {
         var result = base.GetGroupsToEncode();
         result.AddRange(Jobs);
         return result;
      }

      #endregion
   }
}
