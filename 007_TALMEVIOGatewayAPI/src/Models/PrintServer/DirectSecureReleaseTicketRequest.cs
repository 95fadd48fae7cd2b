/*
 * Request body asking for a direct secure release ticket for one print job. PersonalQ is checked
 * by the VpsxPrinterName attribute, while the free-text fields are marked Unrestricted as
 * passthrough values and the numeric fields carry no validation attribute.
 */
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DirectSecureReleaseTicketRequest
{
    [VpsxPrinterName]
    public string PersonalQ { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string Delegates { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string Filename { get; set; }

    public bool IsColor { get; set; }

    public bool IsDuplex { get; set; }

    /// <summary>
    /// Copies and Pages fall back to 1 when the client omits them, while Bytes falls back to 0 and
    /// IsColor and IsDuplex to false.
    /// </summary>
    public int Copies { get; set; } = 1;

    public int Pages { get; set; } = 1;

    [Unrestricted("Passthrough value, no validation needed")]
    public string PageSize { get; set; }

    public long Bytes { get; set; }

    /// <summary>
    /// A null queue or retain time means the client supplied none.
    /// </summary>
    public int? QueueTime { get; set; }

    public int? RetainTime { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string Username { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string DataType { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string PpmVersion { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string OsType { get; set; }

    [Unrestricted("Passthrough value, no validation needed")]
    public string OsVersion { get; set; }
}
