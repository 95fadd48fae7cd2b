namespace TALMEVIO.Gateway.API.Models.CardCode
{
    /// <summary>
    /// specifies code changes that may be found.
    /// </summary>
    public enum CodeChangeError
    {
        /// <summary>
        /// The user was not found
        /// </summary>
        UserNotFound,

        /// <summary>
        /// Changes disallowed
        /// </summary>
        ChangeNotAllowed,

        /// <summary>
        /// Failed to generate a code
        /// </summary>
        FailedToGenerate,

        /// <summary>
        /// Failed to save the code
        /// </summary>
        FailedToSave,

        /// <summary>
        /// Custom code not allowed
        /// </summary>
        CustomCodeNotAllowed,

        /// <summary>
        /// The code is not a valid code
        /// </summary>
        InvalidCode,

        /// <summary>
        /// The length is invalid.
        /// </summary>
        InvalidLength,

        /// <summary>
        /// The code contains an invalid character.
        /// </summary>
        InvalidCharacter
    }
}
