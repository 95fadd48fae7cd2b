/*
 * Supplies the job's Location to the StringCondition base, which receives the operator and
 * comparison value through the two-argument constructor.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class LocationCondition : StringCondition
{
    public LocationCondition() { }
    public LocationCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.Location;

    public override string GetConditionName() => Strings.ConditionLocation;
}
