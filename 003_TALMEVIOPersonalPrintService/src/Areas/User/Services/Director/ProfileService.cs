/*
 * Builds the user's profile data by fetching the director profile and the print server's licensed
 * products at the same time. It then stamps the two licence flags onto the profile and copies the
 * profile together with the user's login id, email and display name into a UserProfileData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class ProfileService : IProfileService
{
    private readonly IDirectorClient _directorClient;
    private readonly IPrintServerCapabilities _serverCapabilities;

    /// <summary>
    /// The path of the profile service.
    /// </summary>
    private const string ProfilePath = "api/profile";

    public ProfileService(IDirectorClient directorClient, IPrintServerCapabilities serverCapabilities)
    {
        _directorClient = directorClient;
        _serverCapabilities = serverCapabilities;
    }

    public async Task<UserProfileData?> GetProfileAsync()
    {
        // Both tasks start before any await, so the two lookups run concurrently.
        var profileTask = _directorClient.GetObjectAsync<Profile>(ProfilePath);
        var licenseTask = _serverCapabilities.GetLicensedProductsAsync();

        // An exception in either task surfaces here and ends the call.
        await Task.WhenAll(profileTask, licenseTask);

        // A missing profile returns null even when the licence lookup succeeded.
        if (profileTask.Result == null)
        {
            return null;
        }

        // The flags go on the profile before ToGateway so that the converted profile carries them;
        // for example, products containing "mfpSecurePrint" but not "mfpSecureScan" give true and
        // false.
        profileTask.Result.IsSecurePrintLicensed = licenseTask.Result.Contains("mfpSecurePrint");
        profileTask.Result.IsSecureScanLicensed = licenseTask.Result.Contains("mfpSecureScan");

        return new UserProfileData()
        {
            Profile = profileTask.Result.ToGateway(),
            IsSecurePrintLicensed = licenseTask.Result.Contains("mfpSecurePrint"),
            IsSecureScanLicensed = licenseTask.Result.Contains("mfpSecureScan"),
            IsAnyLangAllowed = profileTask.Result.IsAnyLangAllowed,
            UserName = profileTask.Result.User.LoginId,
            Email = profileTask.Result.User.Email,
            DisplayName = profileTask.Result.User.DisplayName
        };
    }
}
