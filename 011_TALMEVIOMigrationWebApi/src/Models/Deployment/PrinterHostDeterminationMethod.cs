/*
 * Chooses whether the printer host is given by DNS name or IP address, with serialized text names.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterHostDeterminationMethod
{
    [EnumMember(Value = "dns-name")]
    UseDnsName,

    [EnumMember(Value = "ip-address")]
    UseIpAddress
}
