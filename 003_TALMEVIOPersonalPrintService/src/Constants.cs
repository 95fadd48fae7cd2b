/*
 * Shared names and settings for the service: display and package names, configuration and support
 * payload file names, an HTTP header name for command ids, a product id, JSON serializer options,
 * authentication scheme names and named HTTP client keys.
 */
namespace TALMEVIO.PersonalPrint.Service;

public static class Constants
{
	internal const string ApplicationDisplayName = "Personal Print Manager";
	internal const string ApplicationCamelCaseName = "personalPrintManager";
	internal const string ApplicationPackageName = "TALMEVIO.PersonalPrint.Manager";
	/// <summary>
	/// These three file names are built by PathHelper once, when the class is first used, not on
	/// each read.
	/// </summary>
	internal static readonly string CustomConfigurationFileName = IO.PathHelper.GetConfigFileName("custom");
	internal static readonly string SecretsConfigurationFileName = IO.PathHelper.GetConfigFileName("secrets");
	internal static readonly string GatewayConfigurationFileName = IO.PathHelper.GetConfigFileName("gateway");
	internal const string ConfigurationFileNamePrefix = "personal-print-manager.";
	internal const string SupportPayloadFileNamePrefix = "personal-print-manager-support-payload.";
	internal const string InitialConfigurationFileName = "personal-print-manager.json";
	internal const string CommandIdHttpHeader = "X-TALMEVIO-PPM-CommandId";
	internal const string ProductId = "11999";
    /// <summary>
    /// Shared serializer settings: camelCase property names, case-insensitive reading, null
    /// properties left out when writing, enums and timespans written as strings through the listed
    /// converters, comments in JSON skipped, and indented output.
    /// </summary>
    public static readonly System.Text.Json.JsonSerializerOptions JsonSerializerOptions = new()
    {
        PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
        Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter(), new Pages.Config.BasicTimespanConverter(), new Pages.Config.BasicNullableTimespanConverter() },
        ReadCommentHandling = System.Text.Json.JsonCommentHandling.Skip,
        WriteIndented = true
    };

	internal static class Authentication
	{
		internal static class Schemes
		{
			internal const string UserInterfaceJsonWebToken = "UserInterfaceJsonWebToken";
			internal const string UserServiceJsonWebToken = "UserServiceJsonWebToken";
			internal const string Gateway = "Gateway";
			internal const string PersistedAuth = "PersistedAuth";
			internal const string WindowsNegotiate = "WindowsNegotiate";
		}
	}

	internal static class HttpClientNames
	{
		internal const string TalmevioGatewayDefault = "TALMEVIO.Gateway";
		internal const string AppIntegrationDefault = "AppIntegration";
	}

}
