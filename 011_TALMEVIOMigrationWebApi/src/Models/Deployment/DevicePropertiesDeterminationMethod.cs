/*
 * Chooses how device properties are determined; EnumMember attributes give each member its text
 * name for string serialization.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum DevicePropertiesDeterminationMethod
{
    [EnumMember(Value = "first-windows-printer-props")]
    UseFirstWindowsPrinterProperties,

    [EnumMember(Value = "network-printer-props")]
    UseNetworkPrinterProperties
}
