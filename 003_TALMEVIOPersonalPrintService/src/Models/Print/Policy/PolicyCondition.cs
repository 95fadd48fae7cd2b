
/*
 * Serializable policy condition: a condition name, an optional option and an optional untyped
 * value.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyCondition
    {
        public string Condition { get; set; }

        public string? ConditionOption { get; set; }
        public object? ConditionValue { get; set; }
    }
}
