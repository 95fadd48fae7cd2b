/*
 * A condition group that adds an optional ValueIfNotMet string; the constructors pass through and
 * all evaluation is inherited unchanged from VariableConditionGroup.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;

public class RootVariableConditionGroup : VariableConditionGroup
{
    public RootVariableConditionGroup()
    {
    }

    public RootVariableConditionGroup(ConditionGroupLogic logic, List<VariableCondition> conditions, List<VariableConditionGroup> groups)
        : base(logic, conditions, groups)
    {
    }

    public string? ValueIfNotMet { get; set; }
}
