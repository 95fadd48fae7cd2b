using TALMEVIO.Policy;
using TALMEVIO.Policy.Rules.Conditions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

/// <summary>
/// 所有者条件（使用 ManagedJob 的 Metadata）
/// </summary>
public class OwnerCondition : UserCondition
{
    public OwnerCondition() { }
    
    /// <summary>
    /// The operator and comparison value go unchanged to UserCondition; only the checked value
    /// differs, preferring a non-empty ManagedJob owner.
    /// </summary>
    public OwnerCondition(StringOperator operation, string value) : base(operation, value) { }
    
    /// <summary>
    /// 获取要进行条件检查的工作所有者
    /// </summary>
    /// <param name="job">作业元数据</param>
    public override string? GetValueToCheck(IJobMetadata job)
    {
        // 专门检查 ManagedJob 的所有者属性
        if(job is ManagedJob managedJob && !string.IsNullOrEmpty(managedJob.Owner)) return managedJob.Owner;
        
        // 否则使用基类的实现
        return base.GetValueToCheck(job);
    }
}
