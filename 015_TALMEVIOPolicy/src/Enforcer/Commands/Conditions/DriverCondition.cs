/*
 * Tests the job's Driver value with the inherited string matching and labels it "Driver" in
 * ToString. Clone builds a new instance with the same Value and ConditionType.
 */
namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public class DriverCondition : StringCommandCondition
    {
        public DriverCondition()
        { }

        public DriverCondition(string value_, StringConditionType condType_)
            : base(value_, condType_)
        { }

        public override string GetValueToCheck(IJobMetadata meta)
        {
            return meta.Driver;
        }

        public override string GetNameOfValueToCheck()
        {
            return "Driver";
        }

        public override object Clone()
        {
            return new DriverCondition(this.Value, this.ConditionType);
        }
    }
}
