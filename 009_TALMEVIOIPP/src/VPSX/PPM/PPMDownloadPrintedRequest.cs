/*
 * Builds the request, operation 0x7107, that reports a PPM download as printed. It can be derived
 * from the original PPMDownloadRequest, copying its URI, charset, language and its printer,
 * recipient and globalid values. It can also start from a bare URI and have those three fields set
 * later.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
namespace TALMEVIO.IPP.VPSX.PPM;
public class PPMDownloadPrintedRequest : BaseServerRequest
{
    /// <summary>
    /// initialRequest must not be null because it is read in the base call. Only printer, recipient
    /// and globalid are copied, and the conversion flags are not, since this request's prototypes
    /// have none.
    /// </summary>
    public PPMDownloadPrintedRequest(PPMDownloadRequest initialRequest) : base((TALMEVIO.IPP.Operation)0x7107,
        new StartPPMDownloadPrintedOperationAttrSet(initialRequest.OperationAttributes))
    {
        Printer = initialRequest.Printer;
        Recipient = initialRequest.Recipient;
        GlobalId = initialRequest.GlobalId;
    }
    public PPMDownloadPrintedRequest(Uri uri, string charset = null, string natLang = null) : base(
        (TALMEVIO.IPP.Operation)0x7107, new StartPPMDownloadPrintedOperationAttrSet(uri, charset, natLang))
    {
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
    sealed class StartPPMDownloadPrintedOperationAttrSet : ServerOperationAttributeSet
    {
        public StartPPMDownloadPrintedOperationAttrSet(Uri uri, string charset = null, string natLang = null) : base(
            uri, charset, natLang)
        {
            RegisterPrototypes(Prototypes);
        }
        /// <summary>
        /// Takes Uri, AttributesCharset and AttributesNaturalLang from the earlier set and leaves
        /// its attribute values behind; the outer constructor copies those.
        /// </summary>
        public StartPPMDownloadPrintedOperationAttrSet(OperationAttributeSet initialAttributeSet) : base(
            initialAttributeSet.Uri, initialAttributeSet.AttributesCharset, initialAttributeSet.AttributesNaturalLang)
        {
            RegisterPrototypes(Prototypes);
        }
        static readonly IAttribute[] Prototypes =
        {
            TextAttribute.Prototype("printer", ValueTag.TextNoLang),
            TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
            TextAttribute.Prototype("globalid", ValueTag.TextNoLang)
        };
    }
}
