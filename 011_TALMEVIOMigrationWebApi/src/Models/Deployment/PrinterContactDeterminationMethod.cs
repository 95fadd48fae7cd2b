/*
 * Chooses how printer contact is determined; EnumMember attributes supply the serialized text
 * names.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterContactDeterminationMethod
{
    [EnumMember(Value = "first-windows-printer")]
    UseFirstWindowsPrinter,

    [EnumMember(Value = "network-printer")]
    UseNetworkPrinter
}
