/*
 * Response to a VPSX get-jobs request. Each job-attributes group passed to CreateGroup gets a new
 * Job, which is appended to a private list. Jobs keep the order in which their groups were
 * created, and GetGroupsToEncode emits them after the base groups in that same order. A nested
 * operation attribute set adds VPSX host and node text attributes, which the properties at the end
 * read and write.
 */
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX;

public class JobListResponse : Response
{
    public JobListResponse() : base(new JobListResponseOperationAttrs())
    {
    }

    /// <summary>
    /// A read-only view over the list, so callers cannot add jobs. Only CreateGroup adds them.
    /// </summary>
    public IReadOnlyList<Job> Jobs => _jobs.AsReadOnly();

    private List<Job> _jobs = new();

    public override IAttributeSet CreateGroup(DelimiterTag tag)
    {
        if (tag == DelimiterTag.JobAttrs)
        {
            var job = new Job();
            _jobs.Add(job);
            return job;
        }

        return base.CreateGroup(tag);
    }

    public override List<IAttributeSet> GetGroupsToEncode()
    {
        var result = base.GetGroupsToEncode();
        result.AddRange(_jobs);
        return result;
    }
    
    /// <summary>
    /// Passes null for both base arguments and then registers the VPSX text prototypes.
    /// </summary>
    private sealed class JobListResponseOperationAttrs : OperationAttributeSet
    {
        private static IAttribute[] _prototypes = new IAttribute[]
        {
            TextAttribute.Prototype("vpsx-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode1", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode2", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode3", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode4", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode5", ValueTag.TextNoLang)
        };

        public JobListResponseOperationAttrs() : base(null, null)
        {
            RegisterPrototypes(_prototypes);
        }
    }

    public string? TcpAccessPoint
    {
        get => OperationAttributes.GetText("vpsx-tcpaccesspoint");
        set => OperationAttributes.SetValue("vpsx-tcpaccesspoint", value);
    }

    public string? TcpHost
    {
        get => OperationAttributes.GetText("vpsx-tcphost");
        set => OperationAttributes.SetValue("vpsx-tcphost", value);
    }

    /// <summary>
    /// NLBOtherNode1 through NLBOtherNode5 map onto vpsx-nlbonode1 through vpsx-nlbonode5.
    /// </summary>
    public string? NLBOtherNode1
    {
        get => OperationAttributes.GetText("vpsx-nlbonode1");
        set => OperationAttributes.SetValue("vpsx-nlbonode1", value);
    }

    public string? NLBOtherNode2
    {
        get => OperationAttributes.GetText("vpsx-nlbonode2");
        set => OperationAttributes.SetValue("vpsx-nlbonode2", value);
    }

    public string? NLBOtherNode3
    {
        get => OperationAttributes.GetText("vpsx-nlbonode3");
        set => OperationAttributes.SetValue("vpsx-nlbonode3", value);
    }

    public string? NLBOtherNode4
    {
        get => OperationAttributes.GetText("vpsx-nlbonode4");
        set => OperationAttributes.SetValue("vpsx-nlbonode4", value);
    }

    public string? NLBOtherNode5
    {
        get => OperationAttributes.GetText("vpsx-nlbonode5");
        set => OperationAttributes.SetValue("vpsx-nlbonode5", value);
    }
}
