using System.Linq;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.MFP
{
    /// <summary>
    /// Specifies the categories of information that can be queried from MFP Secure.
    /// </summary>
    public enum MfpUserSearchCategory
    {
        /// <summary>
        /// User attributes
        /// </summary>
        User,

        /// <summary>
        /// Email/System attributes.
        /// </summary>
        Email,

        /// <summary>
        /// Card attributes
        /// </summary>
        Card,

        /// <summary>
        /// Code attributes.
        /// </summary>
        Code
    }
}
