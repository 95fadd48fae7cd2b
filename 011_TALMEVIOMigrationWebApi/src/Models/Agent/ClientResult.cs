/*
 * Lists result codes with explicit values grouped by range: 0 to 11 for command-line, action, mode
 * and scan-target failures, 101 to 106 for successes, and the 200s and 300s for scan and upgrade
 * failures. Explicit numbers keep the values stable if members are reordered.
 */
namespace TALMEVIO.Migration.WebApi.Models.Agent;

public enum ClientResult
{
    FailUnknown = 0,
    FailBadCommandLineParameter = 1,
    FailMissingClientAction = 2,
    FailUnknownClientAction = 3,
    FailUnknownClientMode = 4,
    FailInvalidClientMode = 5,
    FailInvalidScanTarget = 11,
    SuccessDoNothing = 101,
    SuccessDoScan = 102,
    SuccessDoUpgrade = 103,
    SuccessDoUploadUpgradeResults = 104,
    SuccessWithTelemetry = 105,
    SuccessWithAnonymousTelemetry = 106,
    FailScan = 201,
    FailScanUpload = 202,
    FailUpgrade = 301,
    FailUpgradeMissingDrvaddprt = 302,
    FailUpgradeScanUpload = 303,
    FailUpgradeUploadResults = 304,
    FailCanceled = 404,
    ExitingBecauseMigrationNotActive = 999
}
