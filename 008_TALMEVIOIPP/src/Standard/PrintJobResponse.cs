/*
 * Holds a print-job response whose job-attributes group is a single JobResponseAttributes
 * instance. That instance is the decode target for the delimiter and is also an encoded group.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System.Collections.Generic;

    public class PrintJobResponse : Response
    {
        public PrintJobResponse()
        {
        }

        public JobResponseAttributes Job { get; } = new JobResponseAttributes();

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return Job;
            }

            return base.CreateGroup(tag);
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            // Unlike in the request, the job group is appended even when it is empty.
            groups.Add(Job);
            return groups;
        }
    }
}
