/*
 * Response to a print-job operation. Its job-attributes group is parsed into, and encoded from,
 * one JobResponse that exists from construction and is placed after the base groups.
 */
using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX
{
    public class PrintJobResponse : Response
    {
        public JobResponse Job { get; } = new JobResponse();

        public override Attributes.IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return Job;
            }
            return base.CreateGroup(tag);
        }

        public override List<Attributes.IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            groups.Add(Job);
            return groups;
        }
    }
}
