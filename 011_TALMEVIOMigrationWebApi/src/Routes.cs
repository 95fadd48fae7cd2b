/*
 * Route strings for the service API, built as compile-time constants by interpolating parent
 * routes, so changing ApiBase moves every route. None has a leading slash, so they read as
 * relative paths such as "api/v1/admin/log". The literal paths in the client extension methods
 * equal WorkstationAction, WorkstationDeploymentPlan and WorkstationSnapshot here.
 */
namespace TALMEVIO.Migration.WebApi;

public static class Routes
{
    /// <summary>
    /// The HMAC provider searches for the literal text "api/v1" rather than this constant, so
    /// signed paths are cut at that text.
    /// </summary>
    public const string ApiBase = "api/v1";

    /// <summary>
    /// Admin routes; for example, CsvExport resolves to "api/v1/admin/csv/export".
    /// </summary>
    public const string Admin = $"{ApiBase}/admin";
    public const string Log = $"{Admin}/log";
    public const string ServiceTask = $"{Admin}/serviceTask";
    public const string ServiceTaskDefinition = $"{Admin}/serviceTaskDefinition";
    public const string ScheduledServiceTask = $"{Admin}/scheduledServiceTask";
    public const string Diagnostics = $"{Admin}/diagnostics";
    public const string Statistics = $"{Admin}/stats";
    public const string CsvExport = $"{Admin}/csv/export";
    public const string CsvImport = $"{Admin}/csv/import";
    public const string CsvFields = $"{Admin}/csv/fields";

    /// <summary>
    /// Configuration routes, all under "api/v1/config".
    /// </summary>
    public const string Config = $"{ApiBase}/config";
    public const string ActiveDirectoryConfig = $"{Config}/activeDirectory";
    public const string AgentScanConfig = $"{Config}/agentScan";
    public const string InitialAgentConfig = $"{Config}/initialAgentConfig";

    /// <summary>
    /// Analysis link routes, such as "api/v1/analysis/link/networkPrinter-windowsPrinter".
    /// </summary>
    public const string Analysis = $"{ApiBase}/analysis";
    public const string NetworkPrinterToWindowsPrinterLink = $"{Analysis}/link/networkPrinter-windowsPrinter";
    public const string PrintServerPrinterToStagedPrinterLink = $"{Analysis}/link/printServerPrinter-stagedPrinter";

    public const string Inventory = $"{ApiBase}/inventory";
    public const string WorkstationSnapshot = $"{Inventory}/workstationSnapshot";
    public const string Workstation = $"{Inventory}/workstation";
    public const string WorkstationUser = $"{Inventory}/workstationUser";
    public const string WorkstationPrinter = $"{Inventory}/workstationPrinter";
    public const string PrintServerPrinter = $"{Inventory}/printServerPrinter";
    public const string NetworkPrinter = $"{Inventory}/networkPrinter";
    public const string PotentialNetworkPrinter = $"{Inventory}/potentialNetworkPrinter";
    public const string WindowsDriver = $"{Inventory}/windowsDriver";
    public const string WindowsDriverConfig = $"{Inventory}/windowsDriverConfig";
    public const string ReferencePrinter = $"{Inventory}/referencePrinter";

    /// <summary>
    /// Nested under Inventory, so WorkstationAction resolves to
    /// "api/v1/inventory/configuration/workstationAction".
    /// </summary>
    public const string InventoryConfiguration = $"{Inventory}/configuration";
    public const string ActiveDirectoryDomain = $"{InventoryConfiguration}/adDomain";
    public const string PrintServer = $"{InventoryConfiguration}/printServer";
    public const string IPRange = $"{InventoryConfiguration}/ipRange";
    public const string WorkstationAction = $"{InventoryConfiguration}/workstationAction";
    public const string WorkstationActionRule = $"{InventoryConfiguration}/workstationActionRule";

    /// <summary>
    /// Deployment routes; WorkstationDeploymentPlan resolves to
    /// "api/v1/deploy/workstationDeploymentPlan".
    /// </summary>
    public const string Deploy = $"{ApiBase}/deploy";
    public const string StagedPrinter = $"{Deploy}/stagedPrinter";
    public const string StagedDriver = $"{Deploy}/stagedDriver";
    public const string VpsxPrinterMapping = $"{Deploy}/vpsxPrinterMapping";
    public const string DeployedPrinter = $"{Deploy}/deployedPrinter";
    public const string WorkstationDeploymentPlan = $"{Deploy}/workstationDeploymentPlan";
    public const string WorkstationDeploymentReport = $"{Deploy}/workstationDeploymentReport";
}
