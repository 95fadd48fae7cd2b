/*
 * Builds a printer's gateway URI by applying WithPath(printerName) to a UriBuilder copy of the
 * gateway base URI. It returns null when no gateway URI is configured.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using Microsoft.AspNetCore.Http;
using System;
using System.Net.Http;
using TALMEVIO.Extensions;


namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

public static class SystemServiceGatewayInteractionExtensions
{
    public static Uri? GetGatewayPrinterUri(this ISystemServiceGatewayInteraction interaction, string printerName)
    {
        var gatewayUri = interaction.GetGatewayUri();
        return gatewayUri == null ? null : new UriBuilder(gatewayUri).WithPath(printerName).Uri;
    }
}
