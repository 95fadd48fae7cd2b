/*
 * Builds the PPM download request, operation 0x7106. Its operation attributes hold printer,
 * recipient and globalid, plus two VPSX boolean flags that ask the server to convert to XPS or to
 * PDF. The later printed and cancel requests copy the three identifiers from this one.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
namespace TALMEVIO.IPP.VPSX.PPM;
public class PPMDownloadRequest : BaseServerRequest
{
    /// <summary>
    /// Sets exactly one flag. JobConversion.Xps sets convert2xps, and every other JobConversion
    /// value sets convert2pdf. The flag not set stays unassigned and reads false through the
    /// fallback.
    /// </summary>
    public PPMDownloadRequest(JobConversion conversion, Uri uri, string charset = null, string naturalLang = null) :
        base((Operation)0x7106, new StartPPMDownloadOperationAttrSet(uri, charset, naturalLang))
    {
        if (conversion == JobConversion.Xps)
            Convert2Xps = true;
        else
            Convert2Pdf = true;
    }
    public string Printer
    {
        get => OperationAttributes.GetText("printer");
        set => OperationAttributes.SetValue("printer", value);
    }
    public string Recipient
    {
        get => OperationAttributes.GetText("recipient");
        set => OperationAttributes.SetValue("recipient", value);
    }
    public string GlobalId
    {
        get => OperationAttributes.GetText("globalid");
        set => OperationAttributes.SetValue("globalid", value);
    }
    /// <summary>
    /// Private, so the constructor's choice is the only way these flags are set. They use
    /// GetVpsxBoolean to match their VpsxBooleanAttribute prototypes.
    /// </summary>
    bool Convert2Xps
    {
        get => OperationAttributes.GetVpsxBoolean("convert2xps", false);
        set => OperationAttributes.SetValue("convert2xps", value);
    }
    bool Convert2Pdf
    {
        get => OperationAttributes.GetVpsxBoolean("convert2pdf", false);
        set => OperationAttributes.SetValue("convert2pdf", value);
    }
    private sealed class StartPPMDownloadOperationAttrSet : ServerOperationAttributeSet
    {
        public StartPPMDownloadOperationAttrSet(Uri uri, string charset = null, string natLang = null) :
            base(uri, charset, natLang)
        {
            RegisterPrototypes(Prototypes);
        }
        static readonly IAttribute[] Prototypes =
        {
            TextAttribute.Prototype("printer", ValueTag.TextNoLang),
            TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
            TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
            VpsxBooleanAttribute.Prototype("convert2xps"),
            VpsxBooleanAttribute.Prototype("convert2pdf")
        };
    }
}
