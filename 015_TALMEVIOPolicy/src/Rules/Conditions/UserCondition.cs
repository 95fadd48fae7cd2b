/*
 * Supplies the job's UserName to StringCondition, whose constructor takes the operator and value
 * that name is checked against.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class UserCondition : StringCondition
{
    public UserCondition() { }
    public UserCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.UserName;

    public override string GetConditionName() => Strings.ConditionUser;
}
