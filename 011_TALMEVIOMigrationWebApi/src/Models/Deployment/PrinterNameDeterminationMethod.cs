/*
 * Chooses how a printer name is determined. EnumMember values such as "prefix-and-unique-id" give
 * the serialized names, and UseDnsName is the zero default.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterNameDeterminationMethod
{
    [EnumMember(Value = "dns-name")]
    UseDnsName,

    [EnumMember(Value = "first-windows-printer-name")]
    UseFirstWindowsPrinterName,

    [EnumMember(Value = "ip-address")]
    UseIpAddress,

    [EnumMember(Value = "prefix-and-unique-id")]
    UsePrefixAndUnqiueId,

    [EnumMember(Value = "specific-name")]
    UseSpecificName
}
