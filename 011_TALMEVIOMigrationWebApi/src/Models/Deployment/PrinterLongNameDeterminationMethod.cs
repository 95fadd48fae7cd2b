/*
 * Chooses whether a printer long name comes from the first Windows printer comment or from make
 * and model, with serialized text names.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterLongNameDeterminationMethod
{
    [EnumMember(Value = "first-windows-printer-comment")]
    UseFirstWindowsPrinterComment,

    [EnumMember(Value = "make-and-model")]
    UseMakeAndModel
}
