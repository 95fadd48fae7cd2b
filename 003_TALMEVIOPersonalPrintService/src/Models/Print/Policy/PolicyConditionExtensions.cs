/*
 * Converts policy conditions between their serializable form and two runtime models. The
 * serializable form is a name, an option string and an untyped value; the runtime models are the
 * rule conditions under PLC and the enforcer command conditions under PPSC. On the way in,
 * ToCondition lowercases the name and hands off to generic builders for string, integer and
 * boolean conditions, or to dedicated parsers for days of the week and time of day. Each builder
 * turns the option text into an operator enum and throws ArgumentException on anything it does not
 * recognize. On the way out, the runtime type is pattern-matched and camelCase names and option
 * texts are written, which the reader accepts again after lowercasing. Command conditions use a
 * separate, case-sensitive pair of methods that return null for unknown types instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PPSC = TALMEVIO.Policy.Enforcer.Commands.Conditions;
using PLC = TALMEVIO.Policy.Rules.Conditions;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

/// <summary>
/// Extensions methods to convert conditions to and from the serializable format.
/// </summary>
public static class PolicyConditionExtensions
{
    #region Serializable Conditions to PLC Conditions

    /// <summary>
    /// Matching is case-insensitive because the name is lowercased first, so "JobPages" and
    /// "jobPages" both reach the "jobpages" arm and produce a PagesCondition. A null Condition
    /// fails at ToLowerInvariant before any arm is tried, and any other unknown name throws
    /// ArgumentException.
    /// </summary>
    public static PLC.Condition ToCondition(this PolicyCondition c)
    {
        switch (c.Condition.ToLowerInvariant())
        {
            case "printername":
                return StringCondition<PLC.PrinterNameCondition>(c);
            case "printercomment":
                return StringCondition<PLC.CommentCondition>(c);
            case "printerlocation":
                return StringCondition<PLC.LocationCondition>(c);
            case "drivername":
                return StringCondition<PLC.DriverNameCondition>(c);
            case "jobname":
                return StringCondition<PLC.DocumentCondition>(c);
            case "jobsize":
                return IntegerCondition<PLC.SizeCondition>(c);
            case "jobpages":
                return IntegerCondition<PLC.PagesCondition>(c);
            case "jobiscolour":
                return BooleanCondition<PLC.IsColorCondition>(c);
            case "jobissimplex":
                return BooleanCondition<PLC.IsSimplexCondition>(c);
            case "adusername":
                // OwnerCondition is written without the PLC alias, so it resolves through this
                // namespace or its imports. It still has to meet the StringCondition constraint of
                // the builder.
                return StringCondition<OwnerCondition>(c);
            case "adgroupname":
                return StringCondition<PLC.ADGroupCondition>(c);
            case "dayoftheweek":
                return DayOfWeekCondition(c);
            case "timeoftheday":
                return TimeOfDayCondition(c);
            default:
                throw new ArgumentException($"Unsupported condition type '{c.Condition}'");
        }
    }

    /// <summary>
    /// The null-conditional lets a null option reach the default arm, which throws "Invalid string
    /// operator ''" instead of a NullReferenceException. Comparison happens in lowercase, so
    /// "StartsWith" and "STARTSWITH" both map to STARTS_WITH.
    /// </summary>
    private static PLC.StringOperator GetStringOperator(string option)
    {
        switch (option?.ToLowerInvariant())
        {
            case "startswith": return PLC.StringOperator.STARTS_WITH;
            case "contains": return PLC.StringOperator.CONTAINS;
            case "endswith": return PLC.StringOperator.ENDS_WITH;
            case "is": return PLC.StringOperator.IS;
            case "isnot": return PLC.StringOperator.IS_NOT;
            case "doesnotcontain": return PLC.StringOperator.DOES_NOT_CONTAIN;
            case "doesnotstartwith": return PLC.StringOperator.DOES_NOT_START_WITH;
            case "doesnotendwith": return PLC.StringOperator.DOES_NOT_END_WITH;
            default:
                throw new ArgumentException($"Invalid string operator '{option}'");
        }
    }

    /// <summary>
    /// This is the inverse of GetStringOperator. Each camelCase text written here lowercases to
    /// exactly one of that method's case labels, so a written operator reads back to the same enum
    /// value.
    /// </summary>
    private static string ToSerializable(this PLC.StringOperator oper)
    {
        switch (oper)
        {
            case PLC.StringOperator.STARTS_WITH:
                return "startsWith";
            case PLC.StringOperator.CONTAINS:
                return "contains";
            case PLC.StringOperator.ENDS_WITH:
                return "endsWith";
            case PLC.StringOperator.IS:
                return "is";
            case PLC.StringOperator.IS_NOT:
                return "isNot";
            case PLC.StringOperator.DOES_NOT_CONTAIN:
                return "doesNotContain";
            case PLC.StringOperator.DOES_NOT_START_WITH:
                return "doesNotStartWith";
            case PLC.StringOperator.DOES_NOT_END_WITH:
                return "doesNotEndWith";
            default:
                throw new ArgumentException($"Invlaid string operator '{oper}'");
        }
    }

    /// <summary>
    /// Follows the same null-tolerant, case-insensitive pattern as GetStringOperator. For example,
    /// "GreaterThanOrEqualTo" lowercases to "greaterthanorequalto" and maps to
    /// GREATER_THAN_OR_EQUAL_TO.
    /// </summary>
    private static PLC.IntegerOperator GetIntegerOperator(string option)
    {
        switch (option?.ToLowerInvariant())
        {
            case "greaterthan": return PLC.IntegerOperator.GREATER_THAN;
            case "greaterthanorequalto": return PLC.IntegerOperator.GREATER_THAN_OR_EQUAL_TO;
            case "lessthan": return PLC.IntegerOperator.LESS_THAN;
            case "lessthanorequalto": return PLC.IntegerOperator.LESS_THAN_OR_EQUAL_TO;
            case "equalto": return PLC.IntegerOperator.EQUAL_TO;
            case "notequalto": return PLC.IntegerOperator.NOT_EQUAL_TO;
            default:
                throw new ArgumentException($"Invalid integer operator '{option}'");
        }
    }

    /// <summary>
    /// This is the inverse of GetIntegerOperator, and the camelCase output lowercases to that
    /// method's case labels.
    /// </summary>
    private static string ToSerializable(this PLC.IntegerOperator oper)
    {
        switch (oper)
        {
            case PLC.IntegerOperator.GREATER_THAN:
                return "greaterThan";
            case PLC.IntegerOperator.GREATER_THAN_OR_EQUAL_TO:
                return "greaterThanOrEqualTo";
            case PLC.IntegerOperator.LESS_THAN:
                return "lessThan";
            case PLC.IntegerOperator.LESS_THAN_OR_EQUAL_TO:
                return "lessThanOrEqualTo";
            case PLC.IntegerOperator.EQUAL_TO:
                return "equalTo";
            case PLC.IntegerOperator.NOT_EQUAL_TO:
                return "notEqualTo";
            default:
                throw new ArgumentException($"Invalid integer operator '{oper}'");
        }
    }

    /// <summary>
    /// ConditionValue is an object, so whatever arrives (a string, a number, a JSON element) is
    /// turned into text with ToString. A null value becomes an empty string rather than failing.
    /// </summary>
    private static T StringCondition<T>(PolicyCondition c) where T : PLC.StringCondition, new()
    {
        return new T()
        {
            Operator = GetStringOperator(c.ConditionOption),
            Value = c.ConditionValue?.ToString() ?? string.Empty
        };
    }

    private static T IntegerCondition<T>(PolicyCondition c) where T : PLC.IntegerCondition, new()
    {
        // The operator is parsed before the value, so an input with both a bad operator and a bad
        // value reports only the operator.
        var cond = new T()
        {
            Operator = GetIntegerOperator(c.ConditionOption),
        };
        // The value goes through ToString and then long.TryParse. Both "42" and the number 42 give
        // 42, while "4.5", an empty string or a null value fail and throw.
        if (long.TryParse(c.ConditionValue?.ToString(), out long value))
            cond.Value = value;
        else
            throw new ArgumentException($"Invalid integer value '{c.ConditionValue}'");
        return cond;
    }

    /// <summary>
    /// The true/false setting is read from ConditionOption, not ConditionValue, which matches the
    /// writer for boolean conditions further down. A null option throws NullReferenceException at
    /// ToLowerInvariant.
    /// </summary>
    private static T BooleanCondition<T>(PolicyCondition c) where T : PLC.BooleanCondition, new()
    {
        var cond = new T();
        switch (c.ConditionOption.ToLowerInvariant())
        {
            case "true":
            case "yes":
            case "y":
            case "1":
            case "t":
                cond.Value = true;
                break;
            case "false":
            case "no":
            case "n":
            case "0":
            case "f":
                cond.Value = false;
                break;
            default:
                throw new ArgumentException($"Invalid boolean value '{c.ConditionOption}'");
        }

        return cond;
    }

    /// <summary>
    /// The operator comes from ConditionOption and the set of days from ConditionValue. The
    /// operator is checked first, so an unknown operator throws before the day list is parsed.
    /// </summary>
    private static PLC.DayOfWeekCondition DayOfWeekCondition(PolicyCondition c)
    {
        var cond = new PLC.DayOfWeekCondition();
        switch (c.ConditionOption.ToLowerInvariant())
        {
            case "is":
                cond.Operation = PLC.DayOfWeekOperator.IS; break;
            case "isnot":
                cond.Operation = PLC.DayOfWeekOperator.IS_NOT; break;
            default:
                throw new ArgumentException($"Invalid day of week operator '{c.ConditionOption}'");
        }

        cond.Value = GetDayOfWeekFlag(c.ConditionValue?.ToString());
        return cond;
    }

    private static string ToSerializable(this PLC.DayOfWeekOperator oper)
    {
        switch (oper)
        {
            case PLC.DayOfWeekOperator.IS:
                return "is";
            case PLC.DayOfWeekOperator.IS_NOT:
                return "isNot";
            default:
                throw new ArgumentException($"Invalid day of week operator '{oper}'");
        }
    }

    /// <summary>
    /// Accepts "h:m" or "h:m:s" and converts it to a number of seconds since midnight.
    /// </summary>
    private static PLC.TimeOfDayCondition TimeOfDayCondition(PolicyCondition c)
    {
        // Parse the time range from the value.

        var valParts = (c.ConditionValue?.ToString() ?? "").Split(':', 3);
        // Splitting with a count of 3 caps the result at three parts and leaves any extra colons
        // in the last part. "8:30:00:00" therefore yields ["8","30","00:00"] and fails at parsing,
        // while a bare "8" gives one part and is rejected here.
        if (valParts.Length < 2 || valParts.Length > 3)
        {
            throw new ArgumentException($"Invalid time of day '{c.ConditionValue}'");
        }

        int hours = 0, minutes = 0, seconds = 0;
        // The loop index decides whether a part is hours, minutes or seconds, and a seconds part
        // that is absent stays 0. Any int is accepted for each part, so "25:90" gives 25*3600 +
        // 90*60 = 95400, which lies beyond one day.
        for (int i = 0; i < valParts.Length; i++)
        {
            if (int.TryParse(valParts[i], out int val))
            {
                switch (i)
                {
                    case 0:
                        hours = val;
                        break;
                    case 1:
                        minutes = val; break;
                    case 2:
                        seconds = val; break;
                }
            }
            else
            {
                throw new ArgumentException($"Invalid time of day '{c.ConditionValue}'");
            }
        }

        var condition = new PLC.TimeOfDayCondition();
        // Runs after the value has been parsed, so when both the time and the operator are
        // invalid, the error reports the time.
        switch (c.ConditionOption.ToLowerInvariant())
        {
            case "onorbefore":
                condition.Operation = PLC.TimeOperator.ON_OR_BEFORE; break;
            case "onorafter":
                condition.Operation = PLC.TimeOperator.ON_OR_AFTER; break;
            default:
                throw new ArgumentException($"Invalid time of day operator '{c.ConditionOption}'");
        }

        // The writer formats this value as total hours, minutes and seconds, e.g. 30600 gives
        // "08:30:00", which this parser reads back to the same number.
        condition.Value = (hours * 3600) + (minutes * 60) + seconds;

        return condition;
    }

    private static string ToSerializable(this PLC.TimeOperator oper)
    {
        switch (oper)
        {
            case PLC.TimeOperator.ON_OR_BEFORE:
                return "onOrBefore";
            case PLC.TimeOperator.ON_OR_AFTER:
                return "onOrAfter";
            default:
                throw new ArgumentException($"Invalid time of day operator '{oper}'");
        }
    }

    /// <summary>
    /// Days are separated by single spaces and matched case-insensitively; "Monday friday" gives
    /// MONDAY | FRIDAY. Two spaces in a row create an empty token, and a null or empty input
    /// produces one empty token. In both cases the switch arm throws "Invalid day of week ''".
    /// </summary>
    private static TALMEVIO.Policy.DayOfWeekFlag GetDayOfWeekFlag(string vals)
    {
        var flag = TALMEVIO.Policy.DayOfWeekFlag.NONE;

        var days = (vals ?? string.Empty).Split(' ');
        foreach (var day in days)
        {
            flag |= day.ToUpperInvariant() switch
            {
                "SUNDAY" => TALMEVIO.Policy.DayOfWeekFlag.SUNDAY,
                "MONDAY" => TALMEVIO.Policy.DayOfWeekFlag.MONDAY,
                "TUESDAY" => TALMEVIO.Policy.DayOfWeekFlag.TUESDAY,
                "WEDNESDAY" => TALMEVIO.Policy.DayOfWeekFlag.WEDNESDAY,
                "THURSDAY" => TALMEVIO.Policy.DayOfWeekFlag.THURSDAY,
                "FRIDAY" => TALMEVIO.Policy.DayOfWeekFlag.FRIDAY,
                "SATURDAY" => TALMEVIO.Policy.DayOfWeekFlag.SATURDAY,
                _ => throw new ArgumentException($"Invalid day of week '{day}'"),
            };
        }

        if (flag == TALMEVIO.Policy.DayOfWeekFlag.NONE)
        {
            throw new ArgumentException("No days of week specified");
        }

        return flag;
    }

    /// <summary>
    /// Writes uppercase day names joined by one space, always in Sunday-to-Saturday order whatever
    /// order they were read in. GetDayOfWeekFlag uppercases its input, so the text reads back to
    /// the same flags.
    /// </summary>
    private static string ToSerializable(this TALMEVIO.Policy.DayOfWeekFlag flag)
    {
        List<string> days = new List<string>();

        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.SUNDAY))
            days.Add("SUNDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.MONDAY))
            days.Add("MONDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.TUESDAY))
            days.Add("TUESDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.WEDNESDAY))
            days.Add("WEDNESDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.THURSDAY))
            days.Add("THURSDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.FRIDAY))
            days.Add("FRIDAY");
        if (flag.HasFlag(TALMEVIO.Policy.DayOfWeekFlag.SATURDAY))
            days.Add("SATURDAY");

        return string.Join(' ', days);
    }
    #endregion

    #region Policy Conditions to Serializable Conditions

    /// <summary>
    /// Converts a list of conditions to a list of command conditions.
    /// </summary>
    public static List<PPSC.CommandCondition> ToCommandConditions(this IEnumerable<PolicyCondition> conditions)
    {
        // Each element goes through ToCommandCondition, which yields null for names it does not
        // know. The passed true is handed on unchanged to ToTransformedList.
        return conditions.ToTransformedList(c => c.ToCommandCondition(), true);
    }

    /// <summary>
    /// Converts a serializable condition to a command condition.
    /// </summary>
    /// <param name="c"></param>
    /// <returns>The command condition object, or null if condition type is unknown.</returns>
    public static PPSC.CommandCondition ToCommandCondition(this PolicyCondition c)
    {
        // Unlike ToCondition, these names are matched exactly and case-sensitively: "driver" or
        // "printerName" fall through to null. The option text goes to ParseEnum with Is as the
        // fallback argument.
        return c.Condition switch
        {
            "Driver" => new PPSC.DriverCondition(c.ConditionValue?.ToString(), c.ConditionOption.ParseEnum(PPSC.StringCommandCondition.StringConditionType.Is)),
            "PrinterName" => new PPSC.PrinterNameCondition(c.ConditionValue?.ToString(), c.ConditionOption.ParseEnum(PPSC.StringCommandCondition.StringConditionType.Is)),
            "PrinterComment" => new PPSC.PrinterCommentCondition(c.ConditionValue?.ToString(), c.ConditionOption.ParseEnum(PPSC.StringCommandCondition.StringConditionType.Is)),
            _ => null,
        };
    }

    /// <summary>
    /// Converts a list of rule conditions to a list of serializable conditions.
    /// </summary>
    public static List<PolicyCondition> ToSerializable(this IEnumerable<PLC.Condition> conditions)
    {
        return conditions.ToTransformedList(c => c.ToSerializable(), true);
    }

    /// <summary>
    /// The caller passes the serializable name, which lets one method serve every string-based rule
    /// condition type.
    /// </summary>
    public static PolicyCondition ToSerializable(this PLC.StringCondition c, string name)
    {
        return new PolicyCondition()
        {
            Condition = name,
            ConditionOption = c.Operator.ToSerializable(),
            ConditionValue = c.Value
        };
    }

    /// <summary>
    /// Only ConditionOption is set, to "true" or "false", and ConditionValue is left unset,
    /// mirroring how BooleanCondition reads it back.
    /// </summary>
    public static PolicyCondition ToSerializable(this PLC.BooleanCondition c, string name)
    {
        return new PolicyCondition()
        {
            Condition = name,
            ConditionOption = c.Value ? "true" : "false"
        };
    }

    /// <summary>
    /// ConditionValue holds the long value itself rather than text; IntegerCondition turns it back
    /// into text with ToString before parsing.
    /// </summary>
    public static PolicyCondition ToSerializable(this PLC.IntegerCondition c, string name)
    {
        return new PolicyCondition()
        {
            Condition = name,
            ConditionOption = c.Operator.ToSerializable(),
            ConditionValue = c.Value
        };
    }

    /// <summary>
    /// Converts a rule condition to a serializable condition.
    /// </summary>
    /// <returns>The serializable condition, or null if the condition type is unknown.</returns>
    public static PolicyCondition ToSerializable(this PLC.Condition c)
    {
        // Time values are written with whole hours taken from TotalHours, so totals past one day
        // keep their full hour count. For example, 90000 seconds gives TotalHours 25 and minutes
        // and seconds of 00:00, written as "25:00:00". That text parses back to 90000.
        return c switch
        {
            null => null,
            PLC.PrinterNameCondition printerName => printerName.ToSerializable("printerName"),
            PLC.CommentCondition comment => comment.ToSerializable("printerComment"),
            PLC.LocationCondition location => location.ToSerializable("printerLocation"),
            PLC.DriverNameCondition driverName => driverName.ToSerializable("driverName"),
            PLC.DocumentCondition document => document.ToSerializable("jobName"),
            PLC.SizeCondition size => size.ToSerializable("jobSize"),
            PLC.PagesCondition pages => pages.ToSerializable("jobPages"),
            PLC.IsColorCondition isColor => isColor.ToSerializable("jobIsColour"),
            PLC.IsSimplexCondition isSimplex => isSimplex.ToSerializable("jobIsSimplex"),
            PLC.UserCondition user => user.ToSerializable("adUsername"),
            PLC.ADGroupCondition adGroup => adGroup.ToSerializable("adGroupName"),
            PLC.DayOfWeekCondition dayOfWeek => new PolicyCondition()
            {
                Condition = "dayOfTheWeek",
                ConditionOption = dayOfWeek.Operation.ToSerializable(),
                ConditionValue = dayOfWeek.Value.ToSerializable()
            },
            PLC.TimeOfDayCondition timeOfDay => new PolicyCondition()
            {
                Condition = "timeOfTheDay",
                ConditionOption = timeOfDay.Operation.ToSerializable(),
                ConditionValue = $"{(int)TimeSpan.FromSeconds(timeOfDay.Value).TotalHours:00}:{TimeSpan.FromSeconds(timeOfDay.Value):mm\\:ss}"
            },
            _ => null,
        };
    }

    /// <summary>
    /// Converts a list of command conditions to a list of serializable conditions.
    /// </summary>
    public static List<PolicyCondition> ToSerializable(this IEnumerable<PPSC.CommandCondition> conditions)
    {
        // Applies the command-condition overload of ToSerializable to each element and forwards
        // the same flag to ToTransformedList as ToCommandConditions does.
        return conditions.ToTransformedList(c => c.ToSerializable(), true);
    }

    /// <summary>
    /// ConditionType.ToString writes the enum member name, such as "Is". That is the text
    /// ToCommandCondition later hands back to ParseEnum.
    /// </summary>
    public static PolicyCondition ToSerializable(this PPSC.StringCommandCondition c, string name)
    {
        return new PolicyCondition()
        {
            Condition = name,
            ConditionOption = c.ConditionType.ToString(),
            ConditionValue = c.Value
        };
    }

    /// <summary>
    /// Converts a command condition to a serializable condition.
    /// </summary>
    /// <returns>The serializable condition, or null if the condition type is unknown.</returns>
    public static PolicyCondition ToSerializable(this PPSC.CommandCondition c)
    {
        // The names written here ("PrinterName", "Driver", "PrinterComment") are exactly the
        // case-sensitive labels ToCommandCondition matches, so these three types read back to the
        // same classes.
        return c switch
        {
            null => null,
            PPSC.PrinterNameCondition printerName => printerName.ToSerializable("PrinterName"),
            PPSC.DriverCondition driver => driver.ToSerializable("Driver"),
            PPSC.PrinterCommentCondition printerComment => printerComment.ToSerializable("PrinterComment"),
            _ => null,
        };
    }

    #endregion
}
