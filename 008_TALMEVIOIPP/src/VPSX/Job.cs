/*
 * Presents one job's attributes as typed C# properties. A static table of prototypes names each
 * attribute and fixes its value kind: text without language, VPSX integer, VPSX boolean, VPSX
 * timestamp or URI. The constructor registers that table with the JobAttributeSet base. Each
 * property reads through a typed getter of the base and writes through SetValue, both keyed by the
 * attribute's name string, so the string in each accessor has to match a name in the table.
 * JobAttributesResponse and JobListResponse return Job instances from CreateGroup for
 * job-attributes tags, and they include them in GetGroupsToEncode.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.VPSX;

public class Job : JobAttributeSet
{
    /// <summary>
    /// The static field shares one table across every Job, and the constructor passes it to
    /// RegisterPrototypes. The kind given here decides which typed getter fits each name. Text
    /// attributes all use ValueTag.TextNoLang. Each time appears twice: as a text attribute (ctime,
    /// stime, ptime, etime) and as a VPSX timestamp (ctimestamp, stimestamp, ptimestamp,
    /// etimestamp). That lets both forms be held side by side.
    /// </summary>
    private static readonly IAttribute[] Prototypes =
    {
        UriAttribute.Prototype("job-uri"),
        VpsxIntegerAttribute.Prototype("job-id"),
        TextAttribute.Prototype("job-status", ValueTag.TextNoLang),
        TextAttribute.Prototype("class", ValueTag.TextNoLang),
        TextAttribute.Prototype("globalid", ValueTag.TextNoLang),
        TextAttribute.Prototype("form", ValueTag.TextNoLang),
        TextAttribute.Prototype("hold", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("priority"),
        VpsxIntegerAttribute.Prototype("copies"),
        TextAttribute.Prototype("qtime", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("retain"),
        TextAttribute.Prototype("datatype", ValueTag.TextNoLang),
        TextAttribute.Prototype("error", ValueTag.TextNoLang),
        TextAttribute.Prototype("format", ValueTag.TextNoLang),
        TextAttribute.Prototype("formdef", ValueTag.TextNoLang),
        TextAttribute.Prototype("pagedef", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("bytes"),
        VpsxIntegerAttribute.Prototype("prtbytes"),
        VpsxIntegerAttribute.Prototype("pages"),
        VpsxIntegerAttribute.Prototype("prtpages"),
        TextAttribute.Prototype("separ", ValueTag.TextNoLang),
        TextAttribute.Prototype("origin", ValueTag.TextNoLang),
        TextAttribute.Prototype("jobname", ValueTag.TextNoLang),
        TextAttribute.Prototype("filename", ValueTag.TextNoLang),
        TextAttribute.Prototype("owner", ValueTag.TextNoLang),
        TextAttribute.Prototype("host", ValueTag.TextNoLang),
        TextAttribute.Prototype("title", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("notlevel"),
        TextAttribute.Prototype("notmail", ValueTag.TextNoLang),
        TextAttribute.Prototype("classif", ValueTag.TextNoLang),
        TextAttribute.Prototype("ctime", ValueTag.TextNoLang),
        VpsxTimestampAttribute.Prototype("ctimestamp"),
        TextAttribute.Prototype("stime", ValueTag.TextNoLang),
        VpsxTimestampAttribute.Prototype("stimestamp"),
        TextAttribute.Prototype("ptime", ValueTag.TextNoLang),
        VpsxTimestampAttribute.Prototype("ptimestamp"),
        TextAttribute.Prototype("etime", ValueTag.TextNoLang),
        VpsxTimestampAttribute.Prototype("etimestamp"),
        TextAttribute.Prototype("sapspl", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("strtpage"),
        VpsxIntegerAttribute.Prototype("endpage"),
        TextAttribute.Prototype("udata1", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata2", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata3", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata4", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata5", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata6", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata7", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata8", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata9", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata10", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata11", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata12", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata13", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata14", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata15", ValueTag.TextNoLang),
        TextAttribute.Prototype("udata16", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailto", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailcc", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailbcc", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailfrom", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailfile", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailrply", ValueTag.TextNoLang),
        TextAttribute.Prototype("mailcset", ValueTag.TextNoLang),
        TextAttribute.Prototype("rmtjobid", ValueTag.TextNoLang),
        VpsxIntegerAttribute.Prototype("rmtport"),
        TextAttribute.Prototype("rmtqueue", ValueTag.TextNoLang),
        VpsxBooleanAttribute.Prototype("color"),
        VpsxBooleanAttribute.Prototype("duplex"),
        TextAttribute.Prototype("pagesize", ValueTag.TextNoLang),
        TextAttribute.Prototype("delegate", ValueTag.TextNoLang),
        VpsxBooleanAttribute.Prototype("local-delivery")
    };

    /// <summary>
    /// Registers the whole prototype table before any accessor runs, because every accessor looks
    /// its attribute up in the base by name.
    /// </summary>
    public Job()
    {
        RegisterPrototypes(Prototypes);
    }

    /// <summary>
    /// Read through GetUri and written as given. ToString formats the job from this value alone.
    /// </summary>
    public Uri? Uri
    {
        get => GetUri("job-uri");
        set => SetValue("job-uri", value);
    }

    /// <summary>
    /// Stored under job-id with the VPSX integer kind and read back through GetVpsxInteger, not
    /// through a standard IPP integer getter.
    /// </summary>
    public int Id
    {
        get => GetVpsxInteger("job-id");
        set => SetValue("job-id", value);
    }

    /// <summary>
    /// Status stays free text. Unlike Hold, it is not converted to an enum.
    /// </summary>
    public string? Status
    {
        get => GetText("job-status");
        set => SetValue("job-status", value);
    }

    public string? GlobalId
    {
        get => GetText("globalid");
        set => SetValue("globalid", value);
    }

    /// <summary>
    /// The property is called JobClass, but the attribute it reads and writes is named class.
    /// </summary>
    public string? JobClass
    {
        get => GetText("class");
        set => SetValue("class", value);
    }

    public string? Form
    {
        get => GetText("form");
        set => SetValue("form", value);
    }

    /// <summary>
    /// The only enum-typed property of a job. The getter parses the stored text with
    /// ToVpsxHoldState, and the setter turns the enum back into text with ToIppString. The
    /// attribute itself therefore stays a text value.
    /// </summary>
    public VpsxHoldState Hold
    {
        get => GetText("hold").ToVpsxHoldState();
        set => SetValue("hold", value.ToIppString());
    }

    public int Priority
    {
        get => GetVpsxInteger("priority");
        set => SetValue("priority", value);
    }

    public int Copies
    {
        get => GetVpsxInteger("copies");
        set => SetValue("copies", value);
    }

    /// <summary>
    /// The queue time is kept as raw text under qtime, and no parsing happens here.
    /// </summary>
    public string? QueueTime
    {
        get => GetText("qtime");
        set => SetValue("qtime", value);
    }

    public int Retain
    {
        get => GetVpsxInteger("retain");
        set => SetValue("retain", value);
    }

    public string? DataType
    {
        get => GetText("datatype");
        set => SetValue("datatype", value);
    }

    public string? Error
    {
        get => GetText("error");
        set => SetValue("error", value);
    }

    public string? Format
    {
        get => GetText("format");
        set => SetValue("format", value);
    }

    public string? FormDef
    {
        get => GetText("formdef");
        set => SetValue("formdef", value);
    }

    public string? PageDef
    {
        get => GetText("pagedef");
        set => SetValue("pagedef", value);
    }

    /// <summary>
    /// Total size is under bytes. PrintedBytes below reads prtbytes, and Pages and PrintedPages
    /// follow the same pairing with pages and prtpages.
    /// </summary>
    public int Bytes
    {
        get => GetVpsxInteger("bytes");
        set => SetValue("bytes", value);
    }

    public int PrintedBytes
    {
        get => GetVpsxInteger("prtbytes");
        set => SetValue("prtbytes", value);
    }

    public int Pages
    {
        get => GetVpsxInteger("pages");
        set => SetValue("pages", value);
    }

    public int PrintedPages
    {
        get => GetVpsxInteger("prtpages");
        set => SetValue("prtpages", value);
    }

    /// <summary>
    /// Stored under the shortened name separ.
    /// </summary>
    public string? Separator
    {
        get => GetText("separ");
        set => SetValue("separ", value);
    }

    public string? Origin
    {
        get => GetText("origin");
        set => SetValue("origin", value);
    }

    public string? JobName
    {
        get => GetText("jobname");
        set => SetValue("jobname", value);
    }

    public string? FileName
    {
        get => GetText("filename");
        set => SetValue("filename", value);
    }

    public string? Owner
    {
        get => GetText("owner");
        set => SetValue("owner", value);
    }

    public string? Host
    {
        get => GetText("host");
        set => SetValue("host", value);
    }

    public string? Title
    {
        get => GetText("title");
        set => SetValue("title", value);
    }

    /// <summary>
    /// notlevel is a VPSX integer, while notmail (NotificationEmail) is text. Both use shortened
    /// attribute names.
    /// </summary>
    public int NotificationLevel
    {
        get => GetVpsxInteger("notlevel");
        set => SetValue("notlevel", value);
    }

    public string? NotificationEmail
    {
        get => GetText("notmail");
        set => SetValue("notmail", value);
    }

    public string? Classification
    {
        get => GetText("classif");
        set => SetValue("classif", value);
    }

    /// <summary>
    /// Text form of the creation time. The typed form is CreationTimestamp, which is a separate
    /// attribute with its own key.
    /// </summary>
    public string? CreationTime
    {
        get => GetText("ctime");
        set => SetValue("ctime", value);
    }

    /// <summary>
    /// Nullable. It is read through GetVpsxTimestamp from the ctimestamp attribute, not parsed from
    /// the ctime text.
    /// </summary>
    public DateTimeOffset? CreationTimestamp
    {
        get => GetVpsxTimestamp("ctimestamp");
        set => SetValue("ctimestamp", value);
    }

    /// <summary>
    /// Start, completion and error times repeat the same text and timestamp pairing, using
    /// stime/stimestamp, ptime/ptimestamp and etime/etimestamp.
    /// </summary>
    public string? PrintStartTime
    {
        get => GetText("stime");
        set => SetValue("stime", value);
    }

    public DateTimeOffset? PrintStartTimestamp
    {
        get => GetVpsxTimestamp("stimestamp");
        set => SetValue("stimestamp", value);
    }

    public string? PrintCompletedTime
    {
        get => GetText("ptime");
        set => SetValue("ptime", value);
    }

    public DateTimeOffset? PrintCompletedTimestamp
    {
        get => GetVpsxTimestamp("ptimestamp");
        set => SetValue("ptimestamp", value);
    }

    public string? ErrorTime
    {
        get => GetText("etime");
        set => SetValue("etime", value);
    }

    public DateTimeOffset? ErrorTimestamp
    {
        get => GetVpsxTimestamp("etimestamp");
        set => SetValue("etimestamp", value);
    }

    /// <summary>
    /// The value under sapspl is held as text, not as an integer.
    /// </summary>
    public string? SAPSpoolID
    {
        get => GetText("sapspl");
        set => SetValue("sapspl", value);
    }

    /// <summary>
    /// StartPage and EndPage are VPSX integers under strtpage and endpage.
    /// </summary>
    public int StartPage
    {
        get => GetVpsxInteger("strtpage");
        set => SetValue("strtpage", value);
    }

    public int EndPage
    {
        get => GetVpsxInteger("endpage");
        set => SetValue("endpage", value);
    }

    /// <summary>
    /// JobUDATA1 through JobUDATA16 map one to one onto udata1 through udata16, and all of them are
    /// plain text.
    /// </summary>
    public string? JobUDATA1
    {
        get => GetText("udata1");
        set => SetValue("udata1", value);
    }

    public string? JobUDATA2
    {
        get => GetText("udata2");
        set => SetValue("udata2", value);
    }

    public string? JobUDATA3
    {
        get => GetText("udata3");
        set => SetValue("udata3", value);
    }

    public string? JobUDATA4
    {
        get => GetText("udata4");
        set => SetValue("udata4", value);
    }

    public string? JobUDATA5
    {
        get => GetText("udata5");
        set => SetValue("udata5", value);
    }

    public string? JobUDATA6
    {
        get => GetText("udata6");
        set => SetValue("udata6", value);
    }

    public string? JobUDATA7
    {
        get => GetText("udata7");
        set => SetValue("udata7", value);
    }

    public string? JobUDATA8
    {
        get => GetText("udata8");
        set => SetValue("udata8", value);
    }

    public string? JobUDATA9
    {
        get => GetText("udata9");
        set => SetValue("udata9", value);
    }

    public string? JobUDATA10
    {
        get => GetText("udata10");
        set => SetValue("udata10", value);
    }

    public string? JobUDATA11
    {
        get => GetText("udata11");
        set => SetValue("udata11", value);
    }

    public string? JobUDATA12
    {
        get => GetText("udata12");
        set => SetValue("udata12", value);
    }

    public string? JobUDATA13
    {
        get => GetText("udata13");
        set => SetValue("udata13", value);
    }

    public string? JobUDATA14
    {
        get => GetText("udata14");
        set => SetValue("udata14", value);
    }

    public string? JobUDATA15
    {
        get => GetText("udata15");
        set => SetValue("udata15", value);
    }

    public string? JobUDATA16
    {
        get => GetText("udata16");
        set => SetValue("udata16", value);
    }

    /// <summary>
    /// The mail properties are all text, under mailto, mailcc, mailbcc, mailfrom, mailfile,
    /// mailrply and mailcset. MailReply and MailCharset use the shortened names.
    /// </summary>
    public string? MailTo
    {
        get => GetText("mailto");
        set => SetValue("mailto", value);
    }

    public string? MailCC
    {
        get => GetText("mailcc");
        set => SetValue("mailcc", value);
    }

    public string? MailBCC
    {
        get => GetText("mailbcc");
        set => SetValue("mailbcc", value);
    }

    public string? MailFrom
    {
        get => GetText("mailfrom");
        set => SetValue("mailfrom", value);
    }

    public string? MailFile
    {
        get => GetText("mailfile");
        set => SetValue("mailfile", value);
    }

    public string? MailReply
    {
        get => GetText("mailrply");
        set => SetValue("mailrply", value);
    }

    public string? MailCharset
    {
        get => GetText("mailcset");
        set => SetValue("mailcset", value);
    }

    /// <summary>
    /// RemoteJobId is text while RemotePort is a VPSX integer, matching their prototypes.
    /// </summary>
    public string? RemoteJobId
    {
        get => GetText("rmtjobid");
        set => SetValue("rmtjobid", value);
    }

    public int RemotePort
    {
        get => GetVpsxInteger("rmtport");
        set => SetValue("rmtport", value);
    }

    public string? RemoteQueue
    {
        get => GetText("rmtqueue");
        set => SetValue("rmtqueue", value);
    }

    /// <summary>
    /// Color, Duplex and IsLocalDeliveryAllowed go through the VPSX boolean kind and
    /// GetVpsxBoolean.
    /// </summary>
    public bool Color
    {
        get => GetVpsxBoolean("color");
        set => SetValue("color", value);
    }

    public bool Duplex
    {
        get => GetVpsxBoolean("duplex");
        set => SetValue("duplex", value);
    }

    public string? PageSize
    {
        get => GetText("pagesize");
        set => SetValue("pagesize", value);
    }

    public string? Delegate
    {
        get => GetText("delegate");
        set => SetValue("delegate", value);
    }

    /// <summary>
    /// The property name differs from its attribute name, which is local-delivery.
    /// </summary>
    public bool IsLocalDeliveryAllowed
    {
        get => GetVpsxBoolean("local-delivery");
        set => SetValue("local-delivery", value);
    }

    /// <summary>
    /// Uses only the job URI. When Uri is null it returns string.Empty, so it never returns null.
    /// </summary>
    public override string ToString()
    {
        return Uri?.ToString() ?? string.Empty;
    }
}
