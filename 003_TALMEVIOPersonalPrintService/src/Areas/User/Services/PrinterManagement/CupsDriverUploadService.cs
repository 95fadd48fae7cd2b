using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

/// <summary>
/// These attributes make the platform compatibility analyzer warn about calls not guarded for Linux
/// or macOS.
/// </summary>
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsDriverUploadService : IDriverUploadService {
    private readonly ILogger<CupsDriverUploadService> _logger;

    public CupsDriverUploadService(ILogger<CupsDriverUploadService> logger) {
        _logger = logger;
    }

    /// <summary>
    /// Uploading driver packages is not supported on CUPS,
    /// so we just log that this capability is not available.
    /// </summary>
    public Task DisplayUploadWizard(string url) {
        _logger.WithProperty("url", url).LogInformation("Driver upload is not supported on CUPS platforms");
        // Completes at once and without throwing, so callers awaiting the wizard carry on as if it
        // had closed.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Modifying driver packages is not supported on CUPS,
    /// so we just log that this capability is not available.
    /// </summary>
    public Task DisplayModifyWizard(string url) {
        _logger.WithProperty("url", url).LogInformation("Driver modify is not supported on CUPS platforms");
        return Task.CompletedTask;
    }
}
