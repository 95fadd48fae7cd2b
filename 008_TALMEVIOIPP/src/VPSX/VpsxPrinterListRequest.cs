/*
 * Builds a get-printers request to a server. The primary constructor hands the base an operation
 * attribute set that registers this request's integer and text keys. Each property reads or writes
 * one of those keys, and list options are converted to and from strings through the enum
 * extensions.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

using System;
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.VPSX;
public class PrinterListRequest(Uri uri, string? charset = null, string? naturalLang = null) : BaseServerRequest(
    Operation.VpsxGetPrinters,
    new PrinterListOperationAttrsSet(uri, charset, naturalLang)
    )
{
    public int ArrayMax
    {
        get => OperationAttributes.GetVpsxInteger("arraymax", 0);
        set => OperationAttributes.SetValue("arraymax", value);
    }

    public int Scroll
    {
        get => OperationAttributes.GetVpsxInteger("scroll", 0);
        set => OperationAttributes.SetValue("scroll", value);
    }

    public string? Search
    {
        get => OperationAttributes.GetText("search");
        set => OperationAttributes.SetValue("search", value);
    }

    /// <summary>
    /// The enum is stored as text: Only is written as "Only" and read back via ToVpsxListOption,
    /// while None is written as null.
    /// </summary>
    public VpsxListOption IncludePPQs
    {
        get => OperationAttributes.GetText("personalq").ToVpsxListOption();
        set => OperationAttributes.SetValue("personalq", value.ToIppString());
    }

    public VpsxListOption IncludePullPrinters
    {
        get => OperationAttributes.GetText("pullprinters").ToVpsxListOption();
        set => OperationAttributes.SetValue("pullprinters", value.ToIppString());
    }

    public string? RequestingPrinterName
    {
        get => OperationAttributes.GetText("printer");
        set => OperationAttributes.SetValue("printer", value);
    }
}
/// <summary>
/// Adds this request's keys on top of the server operation set. The prototype kinds, integer for
/// arraymax and scroll and text for the rest, must match the Get calls in the properties above.
/// </summary>
internal sealed class PrinterListOperationAttrsSet : ServerOperationAttributeSet
{
    private static readonly IAttribute[] Prototypes = [
        VpsxIntegerAttribute.Prototype("arraymax"),
        VpsxIntegerAttribute.Prototype("scroll"),
        TextAttribute.Prototype("search", ValueTag.TextNoLang),
        TextAttribute.Prototype("personalq", ValueTag.TextNoLang),
        TextAttribute.Prototype("pullprinters", ValueTag.TextNoLang),
        TextAttribute.Prototype("printer", ValueTag.TextNoLang),
    ];

    public PrinterListOperationAttrsSet(Uri uri, string? charset = null, string? naturalLang = null)
        : base(uri, charset, naturalLang)
    {
        RegisterPrototypes(Prototypes);
    }
}
