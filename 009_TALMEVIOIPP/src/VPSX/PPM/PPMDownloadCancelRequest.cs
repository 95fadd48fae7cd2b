/*
 * Builds the cancel request, operation 0x7108, for a PPM download, with a cancel-reason text
 * attribute added. It can be derived from the PPMDownloadRequest being cancelled, copying that
 * request's URI, charset and natural language plus its printer, recipient and globalid values. It
 * can also be built from a bare URI, with the fields filled in afterwards.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
namespace TALMEVIO.IPP.VPSX.PPM;
public class PPMDownloadCancelRequest : BaseServerRequest
{
    /// <summary>
    /// initialRequest must not be null, since the base call dereferences it first. The attribute
    /// set receives only the URI, charset and language. The body then copies the three identifiers
    /// one by one. Conversion flags are not carried over because the cancel prototypes have no such
    /// attributes.
    /// </summary>
    public PPMDownloadCancelRequest(PPMDownloadRequest initialRequest, string cancelReason) : base((TALMEVIO.IPP.Operation)0x7108,
        new StartPPMDownloadCancelOperationAttrSet(initialRequest.OperationAttributes))
    {
        Printer = initialRequest.Printer;
        Recipient = initialRequest.Recipient;
        GlobalId = initialRequest.GlobalId;
        CancelReason = cancelReason;
    }
    /// <summary>
    /// Leaves printer, recipient, globalid and cancel-reason unset, so the caller assigns them.
    /// </summary>
    public PPMDownloadCancelRequest(Uri uri, string charset = null, string natLang = null) : base(
        (TALMEVIO.IPP.Operation)0x7108, new StartPPMDownloadCancelOperationAttrSet(uri, charset, natLang))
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
    public string CancelReason
    {
        get => OperationAttributes.GetText("cancel-reason");
        set => OperationAttributes.SetValue("cancel-reason", value);
    }
    sealed class StartPPMDownloadCancelOperationAttrSet : ServerOperationAttributeSet
    {
        /// <summary>
        /// Copies only the connection settings from the earlier set; attribute values are copied by
        /// the outer constructor through the properties.
        /// </summary>
        public StartPPMDownloadCancelOperationAttrSet(OperationAttributeSet initialAttributeSet) :
            base(
                initialAttributeSet.Uri, initialAttributeSet.AttributesCharset,
                initialAttributeSet.AttributesNaturalLang)
        {
            RegisterPrototypes(Prototypes);
        }

        public StartPPMDownloadCancelOperationAttrSet(Uri uri, string charSet, string natLang) : base(uri, charSet,
            natLang)
        {
            RegisterPrototypes(Prototypes);
        }

        static readonly IAttribute[] Prototypes =
        {
            TextAttribute.Prototype("printer", ValueTag.TextNoLang),
            TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
            TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
            TextAttribute.Prototype("cancel-reason", ValueTag.TextNoLang)
        };
    }
}
