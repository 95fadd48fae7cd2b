using System.IO;

using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    /// <summary>
    ///     Defines the serializer for the policy print data
    /// </summary>
    internal interface IPolicyDataSerializer : IPolicyFileSerializer
    {
        /// <summary>
        /// Returns null when the stream yields no policy data.
        /// </summary>
        Task<PolicyData?> ReadPolicyDataAsync(Stream stream);
    }
}
