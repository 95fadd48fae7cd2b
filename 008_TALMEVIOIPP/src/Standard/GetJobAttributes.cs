/*
 * Pairs a get-job-attributes request, built through the base constructor with no extra operation
 * attributes, with a response that routes every job-attributes group into one JobAttributes object
 * and encodes it after the base groups.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.Standard
{
   public class GetJobAttributesRequest : BaseJobRequest
   {
      public GetJobAttributesRequest(Uri uri, string charset = null, string naturalLang = null)
         : base(uri, Operation.GetJobAttributes, charset, naturalLang)
      {
      }
   }

   public class GetJobAttributesResponse : Response
   {
      public JobAttributes Job { get; } = new JobAttributes();

      #region Constructors

      public GetJobAttributesResponse() : base()
      {
      }

      #endregion

      #region Response Overrides

      public override IAttributeSet CreateGroup(DelimiterTag tag)
      {
         // Every JobAttrs group returns the same Job instance, so a second such group does not get
         // its own object.
         if (tag == DelimiterTag.JobAttrs) return Job;
         return base.CreateGroup(tag);
      }

      public override List<IAttributeSet> GetGroupsToEncode()
      {
         var result = base.GetGroupsToEncode();
         result.Add(Job);
         return result;
      }
      #endregion
   }
}
