using System;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.Privacy
{
    /// <summary>
    /// A privacy redactor interface
    /// </summary>
    public interface IPrivateDataRedactor
    {
        /// <summary>
        /// Redact private data strings
        /// </summary>
        /// <param name="privateDataString">Private data string to redact</param>
        /// <param name="privateValue">Private value that would be inserted for the private data string</param>
        /// <returns>Redacted string</returns>
        string Redact(PrivateDataString privateDataString, string privateValue);
    }

    /// <summary>
    /// The private data to be redacted
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<PrivateDataType1>))]
    public enum PrivateDataType1 : uint
    {
        /// <summary>
        /// No private data
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// A user's Subject ID
        /// </summary>
        UserSubjectId = 0x00000001,

        /// <summary>
        /// A username
        /// </summary>
        Username = 0x00000002,

        /// <summary>
        /// A user's DisplayName
        /// </summary>
        UserDisplayName = 0x00000004,

        /// <summary>
        /// A user's ProviderId
        /// </summary>
        UserProviderId = 0x00000008,

        /// <summary>
        /// An email address
        /// </summary>
        EmailAddress = 0x00000010,

        /// <summary>
        /// An IP address
        /// </summary>
        IpAddress = 0x00000020,

        /// <summary>
        /// A hostname
        /// </summary>
        Hostname = 0x00000040,

        /// <summary>
        /// All private data
        /// </summary>
        All = 0xFFFFFFFF,
    }
}
