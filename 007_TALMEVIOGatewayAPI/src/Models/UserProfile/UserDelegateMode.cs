using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Specifies the possible print delegate modes
    /// </summary>
    public enum UserDelegateMode
    {
        /// <summary>
        /// Never allowed
        /// </summary>
        Never = 0,

        /// <summary>
        /// Always allowed
        /// </summary>
        Always = 1,

        /// <summary>
        /// Prompt on each job
        /// </summary>
        PromptEachJob = 2
    }

    /// <summary>
    /// The type of delegate entry
    /// </summary>
    public static class UserDelegateEntryType
    {
        /// <summary>
        /// User
        /// </summary>
        public const string User = "user";

        /// <summary>
        /// Group
        /// </summary>
        public const string Group = "group";
    }

    /// <summary>
    /// Specifies the possible expiration durations for a user delegate
    /// </summary>
    public enum UserDelegateExpirationDurationType
    {
        /// <summary>
        /// Day
        /// </summary>
        Day = 0,

        /// <summary>
        /// Week
        /// </summary>
        Week = 1,

        /// <summary>
        /// Month
        /// </summary>
        Month = 2
    }
}
