/*
 * Bindable definition of a named variable drawn from a claim type, with an empty-string default
 * value.
 */
using System.Security.Claims;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class ClaimVariable
{
    public string? Name { get; set; }

    public string? ClaimType { get; set; }

    public string DefaultValue { get; set; } = string.Empty;
}
