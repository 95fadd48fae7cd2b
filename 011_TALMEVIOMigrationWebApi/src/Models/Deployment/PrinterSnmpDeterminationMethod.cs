/*
 * A single-member SNMP choice, whose EnumMember value gives its serialized name.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterSnmpDeterminationMethod
{
    [EnumMember(Value = "first-windows-printer")]
    UseFirstWindowsPrinter
}
