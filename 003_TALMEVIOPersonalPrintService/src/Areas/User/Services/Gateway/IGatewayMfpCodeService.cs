/*
 * Reads card-code options and changes the code to a given value, generates a new one or has it
 * emailed.
 */
using TALMEVIO.Gateway.API.Models.CardCode;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public interface IGatewayMfpCodeService
{
    Task<CardCodeOptionsModel> GetCardCodeOptionsAsync();
    Task<CodeChangeResultModel> ChangeCodeAsync(string newCode);
    Task<CodeChangeResultModel> GenerateNewCodeAsync();
    Task<bool> EmailCodeAsync();
}
