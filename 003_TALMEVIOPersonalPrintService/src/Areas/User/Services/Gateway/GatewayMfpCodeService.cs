/*
 * Relays the user's device code operations straight to the gateway client and returns its results
 * unchanged.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.Gateway.API.Models.CardCode;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayMfpCodeService : IGatewayMfpCodeService
{
    private readonly IGatewayClient _gatewayClient;

    public GatewayMfpCodeService(IGatewayClient gatewayClient)
    {
        _gatewayClient = gatewayClient;
    }

    public async Task<CodeChangeResultModel> ChangeCodeAsync(string newCode)
    {
        var result = await _gatewayClient.ChangeCodeAsync(newCode);
        return result;
    }

    public async Task<bool> EmailCodeAsync()
    {
        var result = await _gatewayClient.EmailUserCodeAsync();
        return result;
    }

    public async Task<CodeChangeResultModel> GenerateNewCodeAsync()
    {
        // Generating a code reuses the gateway's change-code call, passing an empty string instead
        // of a chosen code.
        var result = await _gatewayClient.ChangeCodeAsync("");
        return result;
    }

    public async Task<CardCodeOptionsModel> GetCardCodeOptionsAsync()
    {
        var result = await _gatewayClient.GetCardCodeOptionsAsync();
        return result;
    }
}
