/*
 * Supplies the job's Driver value as the text the StringCondition base tests, and names the
 * condition through Strings.ConditionDriver.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class DriverNameCondition : StringCondition
{
    public DriverNameCondition() { }

    public DriverNameCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.Driver;

    public override string GetConditionName() => Strings.ConditionDriver;
}
