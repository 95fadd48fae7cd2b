/*
 * Holds one print job's attributes as a flat, mutable object that is serialized to and from JSON.
 * Apart from Id, every value is nullable, so an attribute that is never set stays null and can be
 * told apart from zero or false. PrintJobMasking refers to these property names: its default sort
 * key is nameof(CreationTime), and its Attributes list names properties of this class.
 */
using TALMEVIO.VPSX;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class PrintJob
{
    /// <summary>
    /// Left null unless a caller assigns it; nothing in this class derives it from Id or GlobalId.
    /// </summary>
    public Uri? Uri { get; set; }

    /// <summary>
    /// Unlike the other numeric members, Id is not nullable, so a job whose id was never set reads
    /// 0 rather than null.
    /// </summary>
    public int Id { get; set; }
    public string? Status { get; set; }
    public string? GlobalId { get; set; }
    public string? JobClass { get; set; }
    public string? Form { get; set; }
    /// <summary>
    /// Only Hold has its own converter, and it is built for the nullable enum type so a missing
    /// hold state can stay null; every other member uses the serializer's default handling.
    /// </summary>
    [JsonConverter(typeof(StringNullableEnumConverter<VpsxHoldState?>))]
    public VpsxHoldState? Hold { get; set; }
    public int? Priority { get; set; }
    public int? Copies { get; set; }
    public int? QueueTime { get; set; }
    public int? Retain { get; set; }
    public string? DataType { get; set; }
    public string? Error { get; set; }
    public string? Format { get; set; }
    public string? FormDef { get; set; }
    public string? PageDef { get; set; }
    public int? Bytes { get; set; }
    public int? PrintedBytes { get; set; }
    public int? Pages { get; set; }
    public int? PrintedPages { get; set; }
    public string? Separator { get; set; }
    public string? Origin { get; set; }
    public string? JobName { get; set; }
    public string? FileName { get; set; }
    public string? Owner { get; set; }
    public string? Host { get; set; }
    public string? Title { get; set; }
    public int? NotificationLevel { get; set; }
    public string? NotificationEmail { get; set; }
    public string? Classification { get; set; }
    /// <summary>
    /// The four timestamps are DateTimeOffset, so each keeps its UTC offset through serialization.
    /// </summary>
    public DateTimeOffset? CreationTime { get; set; }
    public DateTimeOffset? PrintStartTime { get; set; }
    public DateTimeOffset? PrintCompletedTime { get; set; }
    public DateTimeOffset? ErrorTime { get; set; }
    public string? SapSpoolId { get; set; }
    public int? StartPage { get; set; }
    public int? EndPage { get; set; }
    /// <summary>
    /// UserData1 through UserData16 are sixteen free-text slots with no rules applied here.
    /// </summary>
    public string? UserData1 { get; set; }
    public string? UserData2 { get; set; }
    public string? UserData3 { get; set; }
    public string? UserData4 { get; set; }
    public string? UserData5 { get; set; }
    public string? UserData6 { get; set; }
    public string? UserData7 { get; set; }
    public string? UserData8 { get; set; }
    public string? UserData9 { get; set; }
    public string? UserData10 { get; set; }
    public string? UserData11 { get; set; }
    public string? UserData12 { get; set; }
    public string? UserData13 { get; set; }
    public string? UserData14 { get; set; }
    public string? UserData15 { get; set; }
    public string? UserData16 { get; set; }
    public string? MailTo { get; set; }
    public string? MailCc { get; set; }
    public string? MailBcc { get; set; }
    public string? MailFrom { get; set; }
    public string? MailFile { get; set; }
    public string? MailReply { get; set; }
    /// <summary>
    /// The character set used for email.
    /// </summary>
    public string? MailCharset { get; set; }
    public string? RemoteJobId { get; set; }
    public int? RemotePort { get; set; }
    public string? RemoteQueue { get; set; }
    public bool? Color { get; set; }
    public bool? Duplex { get; set; }
    public string? PageSize { get; set; }
    public string? Delegate { get; set; }
    /// <summary>
    /// Indicates whether this job is allowed to be delivered locally.
    /// True if the job is localisation-capable, otherwise false.
    /// </summary>
    public bool? IsLocalDeliveryAllowed { get; set; }
}
