/*
 * Response holding a single Job that is created with the response. CreateGroup hands back that
 * same Job for every job-attributes tag, so repeated groups fill one object. Encoding appends it
 * after the base groups.
 */
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX;

public class JobAttributesResponse : Response
{
    public JobAttributesResponse()
    {
    }

    public Job Job { get; } = new();

    public override List<IAttributeSet> GetGroupsToEncode()
    {
        var result = base.GetGroupsToEncode();
        result.Add(Job);
        return result;
    }

    public override IAttributeSet CreateGroup(DelimiterTag tag)
    {
        if (tag == DelimiterTag.JobAttrs)
        {
            return Job;
        }

        return base.CreateGroup(tag);
    }
}
