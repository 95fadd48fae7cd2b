namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// A request from the Gateway to deploy printers to MFP devices of a network.
/// </summary>
public class MfpDeploymentRequest
{
    /// <summary>
    /// The network the printers are deployed on.
    /// </summary>
    public string? Network { get; set; }

    /// <summary>
    /// The printers to deploy.
    /// </summary>
    public List<MfpDeploymentPrinter> Printers { get; set; } = new();
}

/// <summary>
/// A printer named in an <see cref="MfpDeploymentRequest"/>.
/// </summary>
public class MfpDeploymentPrinter
{
    public string? PrinterName { get; set; }
}
