namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Progress or outcome of an MFP deployment.
/// </summary>
public class MfpUpdateStatusRequest
{
    public string? Network { get; set; }

    public string? PrinterName { get; set; }

    public string? Status { get; set; }
}
