/*
 * Chooses how the driver is determined; EnumMember values give the text names used in serialized
 * form.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum DriverDeterminationMethod
{
    [EnumMember(Value = "first-windows-printer-driver")]
    UseFirstWindowsPrinterDriver,

    [EnumMember(Value = "specific-driver")]
    UseSpecificDriver
}
