using PPSC = TALMEVIO.Policy.Enforcer.Commands.Conditions;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

/// <summary>
/// Defines a group of serializable conditions with a logic type.
/// </summary>
public class PolicyConditionGroup
{
    /// <summary>
    /// The logic type, either "AND" or "OR".
    /// </summary>
    public string LogicType { get; set; }
    /// <summary>
    /// The list of conditions in the group.
    /// </summary>
    public List<PolicyCondition> Conditions { get; set; } = new List<PolicyCondition>();
}

/// <summary>
/// Extension methods to convert conditions in a group to and from the serializable format.
/// </summary>
public static class PolicyConditionGroupExtensions
{

    /// <summary>
    /// A null group gives null. The logic type falls back to the enum default when it cannot be
    /// parsed, and conditions of an unknown type are handled by ToTransformedList.
    /// </summary>
    public static PPSC.CommandConditionGroup ToCommandConditionGroup(this PolicyConditionGroup g)
    {
        if (g != null)
        {
            return new PPSC.CommandConditionGroup()
            {
                LogicType = g.LogicType.ParseEnum<PPSC.CommandConditionGroup.GroupType>(default),
                Conditions = g.Conditions.ToCommandConditions()
            };
        }
        return null;
    }

    /// <summary>
    /// The logic type is written as the enum name, which ToCommandConditionGroup parses back.
    /// </summary>
    public static PolicyConditionGroup ToSerializable(this PPSC.CommandConditionGroup g)
    {
        if (g != null)
        {
            return new PolicyConditionGroup()
            {
                LogicType = g.LogicType.ToString(),
                Conditions = g.Conditions.ToSerializable()
            };
        }
        return null;
    }
}
