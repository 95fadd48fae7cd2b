/*
 * Fetches the gateway application configuration from /api/configuration, adding optional flags
 * that ask the gateway to ensure or refresh notification registration. The raw response bytes are
 * decoded as UTF-8 and hashed before deserialization. The resulting model then gets metadata for
 * its source URI, the current UTC time and that checksum. A body that deserializes to null is
 * returned as null with no metadata.
 */
using IdentityModel;
using TALMEVIO.PersonalPrint.Service.Runtime;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Http;



namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

internal static class SystemGatewayClientExtensions
{
    private const string ApplicationConfigurationPath = "/api/configuration";
    private const string EnsureNotificationsRegisteredQueryParameterName = "enr";
    private const string ForceNotificationsRegistrationQueryParameterName = "fnrr";

    internal static async Task<GatewayApplicationConfiguration?> GetGatewayConfiguration(this ISystemGatewayClient client,
                                                                                         bool                      ensureNotificationsRegistered          = false,
                                                                                         bool                      forceNotificationRegistrationRefresh   = false,
                                                                                         CancellationToken         cancellationToken                      = default)
    {
        // Each flag adds its query parameter only when true, so a call with the defaults sends no
        // query parameters.
        var queryParams = new Dictionary<string, string>();
        if (ensureNotificationsRegistered)
        {
            queryParams.Add(EnsureNotificationsRegisteredQueryParameterName, "true");
        }

        if (forceNotificationRegistrationRefresh)
        {
            queryParams.Add(ForceNotificationsRegistrationQueryParameterName, "true");
        }

        // Read the config as a string so that we can extract a checksum before deserializing
        var bytes = await client.GetBytesAsync(ApplicationConfigurationPath, queryParams, cancellationToken);
        var responseBody = Encoding.UTF8.GetString(bytes);
        // The checksum is taken over the exact text received rather than over the parsed model, so
        // two responses with the same content but different formatting produce different
        // checksums.
        var checksum = responseBody.ToSha512();
        var config = JsonSerializer.Deserialize<GatewayApplicationConfiguration>(responseBody, Constants.JsonSerializerOptions);
        // A literal JSON "null" body deserializes to null and is returned as is, without metadata.
        if (config == null)
        {
            return config;
        }
        config.MetaData = new GatewayApplicationConfigurationMetaData
        {
            Source = client.UriProvider.ServiceUri,
            Timestamp = TimeProvider.System.GetUtcNow().DateTime,
            Checksum = checksum
        };
        return config;
    }
}
