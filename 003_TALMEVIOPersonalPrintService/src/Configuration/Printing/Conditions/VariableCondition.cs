/*
 * Tests one named variable from a string dictionary against Value using the chosen Logic.
 * Comparison is ordinal and follows CaseSensitive. Like and NotLike turn wildcard patterns into
 * anchored regular expressions. ToString gives a readable form that is also the source of the hash
 * code.
 */
using System.Text.RegularExpressions;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;

public class VariableCondition : IVariableConditional
{
    public VariableCondition()
    {
    }

    public VariableConditionLogic Logic { get; set; } = VariableConditionLogic.Is;
    public string Variable { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
    public bool CaseSensitive { get; set; }

    public bool IsTrue(Dictionary<string, string> variables)
    {
        // A missing variable is treated as an empty string, so IsEmpty is true for it and Is with
        // an empty Value matches it.
        if (!variables.TryGetValue(this.Variable, out var variable))
        {
            variable = string.Empty;
        }

        // The string comparer and the regex options both follow CaseSensitive, so every operator
        // treats case the same way.
        var comparer = this.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        var regexOptions = this.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;

        switch (this.Logic)
        {
            case VariableConditionLogic.StartsWith:
                return variable.StartsWith(this.Value, comparer);
            case VariableConditionLogic.Contains:
                return variable.Contains(this.Value, comparer);
            case VariableConditionLogic.EndsWith:
                return variable.EndsWith(this.Value, comparer);
            case VariableConditionLogic.Is:
                return variable.Equals(this.Value, comparer);
            case VariableConditionLogic.IsNot:
                return variable.Equals(this.Value, comparer) == false;
            case VariableConditionLogic.DoesNotContain:
                // IndexOf below zero is the negation of Contains under the same comparer.
                return variable.IndexOf(this.Value, comparer) < 0;
            case VariableConditionLogic.DoesNotStartWith:
                return variable.StartsWith(this.Value, comparer) == false;
            case VariableConditionLogic.DoesNotEndWith:
                return variable.EndsWith(this.Value, comparer) == false;
            case VariableConditionLogic.IsEmpty:
                return variable.Length == 0;
            case VariableConditionLogic.IsNotEmpty:
                return variable.Length != 0;
            case VariableConditionLogic.Like:
                // Example: Value "HP*" becomes ^HP.*$, which matches "HP LaserJet" but not "My
                // HP", because the pattern must cover the whole variable.
                return Regex.IsMatch(variable, WildCardToRegEx(this.Value), regexOptions);
            case VariableConditionLogic.NotLike:
                return Regex.IsMatch(variable, WildCardToRegEx(this.Value), regexOptions) == false;
            default:
                // A Logic value outside the listed cases evaluates to false.
                return false;
        }
    }

    public override string ToString()
    {
        return this.Logic switch
        {
            VariableConditionLogic.IsEmpty or VariableConditionLogic.IsNotEmpty => $"$({this.Variable}) {this.Logic}",
            _ => this.CaseSensitive ? $"$({this.Variable}) {this.Logic} \"{this.Value}\" [CS]" : $"$({this.Variable}) {this.Logic} \"{this.Value}\""
        };
    }

    public override int GetHashCode()
    {
        // The hash comes from ToString, so conditions with the same variable, logic, value and
        // case flag hash alike.
        return this.ToString().GetHashCode();
    }

    private static string WildCardToRegEx(string value)
    {
        // Escaping first makes every other regex metacharacter in Value literal. The escaped ?
        // then becomes one of any character and the escaped * any run of characters, and ^ and $
        // anchor the match to the whole string.
        return "^" + Regex.Escape(value).Replace("\\?", ".").Replace("\\*", ".*") + "$";
    }

    public enum VariableConditionLogic
    {
        StartsWith,
        Contains,
        EndsWith,
        Is,
        IsNot,
        DoesNotContain,
        DoesNotStartWith,
        DoesNotEndWith,
        IsEmpty,
        IsNotEmpty,
        Like,
        NotLike
    }
}
