/*
 * Builds the local release request, operation 0x710a. It carries job identity, the personal queue,
 * the user and recipient, byte and page counts, colour and duplex flags, and two timestamps. Each
 * property reads or writes one attribute by its key.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
namespace TALMEVIO.IPP.VPSX.PPM;
public class PPMLocalReleaseRequest : BaseServerRequest
{
    public PPMLocalReleaseRequest(Uri uri, string charset = null, string naturalLang = null) : base((Operation)0x710a,
        new StartPPMLocalReleaseOperationAttrSet(uri, charset, naturalLang))
    {
    }
    public string GlobalId
    {
        get => OperationAttributes.GetText("globalid");
        set => OperationAttributes.SetValue("globalid", value);
    }
    public string Printer
    {
        get => OperationAttributes.GetText("printer");
        set => OperationAttributes.SetValue("printer", value);
    }
    public string PersonalQ
    {
        get => OperationAttributes.GetText("personalq");
        set => OperationAttributes.SetValue("personalq", value);
    }
    /// <summary>
    /// The key User is capitalised, unlike every other key in this request, and it must match the
    /// prototype exactly.
    /// </summary>
    public string User
    {
        get => OperationAttributes.GetText("User");
        set => OperationAttributes.SetValue("User", value);
    }
    public string Recipient
    {
        get => OperationAttributes.GetText("recipient");
        set => OperationAttributes.SetValue("recipient", value);
    }
    /// <summary>
    /// Backed by a VpsxIntegerAttribute prototype but read with GetInt and a 0 fallback. As an int
    /// it is limited to 2,147,483,647 bytes.
    /// </summary>
    public int PrtBytes
    {
        get => OperationAttributes.GetInt("prtbytes", 0);
        set => OperationAttributes.SetValue("prtbytes", value);
    }
    public int PrtPages
    {
        get => OperationAttributes.GetInt("prtpages", 0);
        set => OperationAttributes.SetValue("prtpages", value);
    }
    /// <summary>
    /// Backed by a VpsxBooleanAttribute prototype and read through GetBool, with false as the
    /// fallback.
    /// </summary>
    public bool PrtrColor
    {
        get => OperationAttributes.GetBool("prtr-color", false);
        set => OperationAttributes.SetValue("prtr-color", value);
    }
    public bool PrtrDuplex
    {
        get => OperationAttributes.GetBool("prtr-duplex", false);
        set => OperationAttributes.SetValue("prtr-duplex", value);
    }
    /// <summary>
    /// Read with GetDateTime and no fallback argument. Both timestamps use the
    /// VpsxTimestampWithOffsetAttribute prototype, so the value keeps its DateTimeOffset offset.
    /// </summary>
    public DateTimeOffset PTimestamp
    {
        get => OperationAttributes.GetDateTime("ptimestamp");
        set => OperationAttributes.SetValue("ptimestamp", value);
    }
    public DateTimeOffset STimestamp
    {
        get => OperationAttributes.GetDateTime("stimestamp");
        set => OperationAttributes.SetValue("stimestamp", value);
    }
    private sealed class StartPPMLocalReleaseOperationAttrSet : ServerOperationAttributeSet
    {
        public StartPPMLocalReleaseOperationAttrSet(Uri uri, string charset = null, string natLang = null) : base(uri,
            charset, natLang)
        {
            RegisterPrototypes(Prototypes);
        }

        /// <summary>
        /// Eleven prototypes: five text, two integer, two boolean and two timestamp. Each property
        /// above must use one of these key strings.
        /// </summary>
        static readonly IAttribute[] Prototypes =
        {
            TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
            TextAttribute.Prototype("printer", ValueTag.TextNoLang),
            TextAttribute.Prototype("personalq", ValueTag.TextNoLang),
            TextAttribute.Prototype("User", ValueTag.TextNoLang),
            TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
            VpsxIntegerAttribute.Prototype("prtbytes"),
            VpsxIntegerAttribute.Prototype("prtpages"),
            VpsxBooleanAttribute.Prototype("prtr-color"),
            VpsxBooleanAttribute.Prototype("prtr-duplex"),
            VpsxTimestampWithOffsetAttribute.Prototype("ptimestamp"),
            VpsxTimestampWithOffsetAttribute.Prototype("stimestamp")
        };
    }
}
