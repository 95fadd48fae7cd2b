/*
 * Bindable job attribute: a name and value, an optional flag to ignore it when empty, and an
 * optional root condition group attached to it.
 */
using TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class JobAttribute
{
    public string? Name { get; set; }

    public string? Value { get; set; }

    public bool? IgnoreIfEmpty { get; set; }

    public RootVariableConditionGroup? ConditionGroup { get; set; }
}
