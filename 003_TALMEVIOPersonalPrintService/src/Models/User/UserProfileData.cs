using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Models.User
{
    /// <summary>
    /// The profile of the logged-in user with the identity and licence details the pages show.
    /// </summary>
    public class UserProfileData
    {
        /// <summary>
        /// Created with the object, so it can be filled in place.
        /// </summary>
        public UserProfile Profile { get; set; } = new UserProfile();

        public string? UserName { get; set; }

        public string? Email { get; set; }

        public string? DisplayName { get; set; }

        public bool IsSecurePrintLicensed { get; set; }

        public bool IsSecureScanLicensed { get; set; }

        /// <summary>
        /// The user may pick any language, not only those of the licence.
        /// </summary>
        public bool IsAnyLangAllowed { get; set; }
    }
}
