/*
 * Combines leaf conditions and nested groups into one boolean result with And or Or, recursing
 * through the groups. Direct conditions are evaluated before nested groups, and evaluation stops
 * at the first child that decides the result. A group with no children is false under either
 * logic.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;

public class VariableConditionGroup : IVariableConditional
{
    public VariableConditionGroup()
    {
    }

    public VariableConditionGroup(ConditionGroupLogic logic, List<VariableCondition> conditions, List<VariableConditionGroup> groups)
    {
        this.Logic = logic;

        if (conditions != null)
        {
            // ToList copies the lists, so later changes to the caller's lists do not reach the
            // group.
            this.Conditions = conditions.ToList();
        }

        if (groups != null)
        {
            this.Groups = groups.ToList();
        }
    }

    public List<VariableCondition> Conditions { get; set; } = new();

    public List<VariableConditionGroup> Groups { get; set; } = new();

    public ConditionGroupLogic Logic { get; set; }

    /// <summary>
    /// Looks for a leaf condition at any depth; a tree made only of empty groups reports false.
    /// </summary>
    public bool HasConditions()
    {
        if (this.Conditions != null && this.Conditions.Count != 0)
        {
            return true;
        }

        if (this.Groups != null)
        {
            foreach (var group in this.Groups)
            {
                if (group.HasConditions())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Null lists are skipped because the public setters can assign null.
    /// </summary>
    private List<IVariableConditional> GetAllConditionals()
    {
        var result = new List<IVariableConditional>();

        if (this.Conditions != null)
        {
            result.AddRange(this.Conditions);
        }

        if (this.Groups != null)
        {
            result.AddRange(this.Groups);
        }

        return result;
    }

    public bool IsTrue(Dictionary<string, string> variables)
    {
        var all = this.GetAllConditionals();

        // Without this check, And would return true for an empty group; returning false means an
        // empty group never matches.
        if (all.Count == 0)
        {
            return false;
        }

        switch (this.Logic)
        {
            case ConditionGroupLogic.And:
            // Any Logic value other than Or is evaluated as And.
            default:
                foreach (var conditional in all)
                {
                    if (!conditional.IsTrue(variables))
                    {
                        return false;
                    }
                }

                return true;

            // Or returns true at the first child that is true and is false only when every child
            // is false.
            case ConditionGroupLogic.Or:
                foreach (var conditional in all)
                {
                    if (conditional.IsTrue(variables))
                    {
                        return true;
                    }
                }

                return false;
        }
    }

    public override string ToString()
    {
        var all = this.GetAllConditionals();
        var sb = new System.Text.StringBuilder();
        // Example: conditions A and B under Or render as (A) Or (B); a nested group is wrapped in
        // its own parentheses, and an empty group renders as an empty string.
        var last = all.Count - 1;

        for (var i = 0; i < all.Count; ++i)
        {
            sb.Append('(').Append(all[i]).Append(')');

            if (i != last)
            {
                sb.Append(' ').Append(this.Logic.ToString()).Append(' ');
            }
        }

        return sb.ToString();
    }

    public override int GetHashCode()
    {
        return this.ToString().GetHashCode();
    }

    public enum ConditionGroupLogic
    {
        And,
        Or
    }
}
