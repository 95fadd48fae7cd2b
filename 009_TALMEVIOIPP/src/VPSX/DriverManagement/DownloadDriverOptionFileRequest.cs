/*
 * Builds a server request with operation code 0x6008. Its operation attribute set extends the base
 * server set with five extra attributes: a fix level and four text fields naming the download
 * user, host, file name and file type. Each property reads or writes one of these by its key.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
namespace TALMEVIO.IPP.VPSX.DriverManagement;
public class DownloadDriverOptionFileRequest : BaseServerRequest
{
    /// <summary>
    /// The uri, charset and naturalLang arguments go straight to the nested attribute set, which
    /// hands them to ServerOperationAttributeSet. The five extra attributes start unset until their
    /// properties are assigned.
    /// </summary>
    public DownloadDriverOptionFileRequest(Uri uri, string charset = null, string naturalLang = null) : base(
        (Operation)0x6008,
        new DownloadDriverOptionFileOperationAttrSet(uri, charset, naturalLang))
    {
    }
    /// <summary>
    /// Reads the key PDMFixLvl with 0 as the fallback; the property's own spelling is not what goes
    /// on the wire.
    /// </summary>
    public int PDMFixeLevel
    {
        get => OperationAttributes.GetInt("PDMFixLvl", 0);
        set => OperationAttributes.SetValue("PDMFixLvl", value);
    }
    public string DownloadUser
    {
        get => OperationAttributes.GetText("DownloadUser");
        set => OperationAttributes.SetValue("DownloadUser", value);
    }
    public string DownloadHost
    {
        get => OperationAttributes.GetText("DownloadHost");
        set => OperationAttributes.SetValue("DownloadHost", value);
    }
    public string DownloadFilename
    {
        get => OperationAttributes.GetText("DownloadFilename");
        set => OperationAttributes.SetValue("DownloadFilename", value);
    }
    /// <summary>
    /// The key is spelled DownloadFiletype, with a lowercase t, and it must stay identical to the
    /// prototype entry below.
    /// </summary>
    public string DownloadFileType
    {
        get => OperationAttributes.GetText("DownloadFiletype");
        set => OperationAttributes.SetValue("DownloadFiletype", value);
    }
    /// <summary>
    /// Private and sealed, so the five extra attributes can only be reached through the request's
    /// properties.
    /// </summary>
    private sealed class DownloadDriverOptionFileOperationAttrSet : ServerOperationAttributeSet
    {
        public DownloadDriverOptionFileOperationAttrSet(Uri uri, string charset = null, string naturalLang = null) :
            base(uri, charset, naturalLang)
        {
            RegisterPrototypes(_prototypes);
        }
        static readonly IAttribute[] _prototypes =
        {
            IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
            TextAttribute.Prototype("DownloadUser", ValueTag.TextNoLang),
            TextAttribute.Prototype("DownloadHost", ValueTag.TextNoLang),
            TextAttribute.Prototype("DownloadFilename", ValueTag.TextNoLang),
            TextAttribute.Prototype("DownloadFiletype", ValueTag.TextNoLang)
        };
    }
}
