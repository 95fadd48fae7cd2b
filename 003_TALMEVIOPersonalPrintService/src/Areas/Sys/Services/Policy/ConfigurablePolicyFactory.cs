/*
 * Picks policy collaborators on each call. When gateway interaction reports the gateway enabled,
 * it returns the gateway downloader and the JSON commands serializer; otherwise it returns the
 * ServerX downloader and the XML commands serializer. The data serializer is JSON in both modes.
 */
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Generates policy objects/serializers/downloader based on whether or not Gateway is enabled.
/// </summary>
internal class ConfigurablePolicyFactory(
  ISystemServiceGatewayInteraction gatewayInteraction,
  ServerXPolicyDownloader serverXDownloader,
  GatewayPolicyDownloader gatewayDownloader,
  JsonPolicyDataSerializer jsonDataSerializer,
  JsonPolicyCommandsSerializer jsonCmdsSerializer,
  XmlPolicyCommandsSerializer xmlCmdsSerializer
) : IPolicyFactory
{
  /// <summary>
  /// The gateway check runs on every call rather than once at construction, so a later change in
  /// gateway state affects the next request.
  /// </summary>
  public IPolicyDownloader GetDownloader() =>
    gatewayInteraction.IsGatewayEnabled()
      ? gatewayDownloader
      : serverXDownloader;

  public IPolicyDataSerializer GetDataSerializer() => jsonDataSerializer;

  public IPolicyCommandsSerializer GetCommandsSerializer() =>
    gatewayInteraction.IsGatewayEnabled()
      ? jsonCmdsSerializer
      : xmlCmdsSerializer;
}
