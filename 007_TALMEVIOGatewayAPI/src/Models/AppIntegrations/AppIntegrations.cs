using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// Possible integration types.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AppIntegrationType
    {
        /// <summary>
        /// Basic app integration configuration.
        /// </summary>
        Basic = 0,

        /// <summary>
        /// Azure app integration configuration.
        /// </summary>
        Azure = 1,

        /// <summary>
        /// AmazonS3
        /// </summary>
        AmazonS3 = 2,

        /// <summary>
        /// Box
        /// </summary>
        Box = 3,

        /// <summary>
        /// Google Drive
        /// </summary>
        GoogleDrive = 4,

        /// <summary>
        /// Microsoft
        /// </summary>
        Microsoft = 5,

        /// <summary>
        /// Microsoft Graph
        /// </summary>
        MicrosoftGraph = 6,

        /// <summary>
        /// Type not known to this client.
        /// </summary>
        Unknown = -1
    }

    /// <summary>
    /// Sub types of app integrations
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AppIntegrationSubType
    {
        /// <summary>
        /// Graph api
        /// </summary>
        GraphApi,

        /// <summary>
        /// Sharepoint.
        /// </summary>
        Sharepoint
    }
}
