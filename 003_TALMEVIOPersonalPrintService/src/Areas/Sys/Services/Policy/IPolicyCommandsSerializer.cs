/*
 * Extends the policy file serializer contract with a reader that turns a stream into policy
 * printer commands.
 */
using System.IO.Compression;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    /// <summary>
    ///     Defines the serializer for the policy printer commands
    /// </summary>
    internal interface IPolicyCommandsSerializer : IPolicyFileSerializer
    {
        /// <summary>
        /// The result is nullable, so callers must handle getting no commands back; the interface
        /// is internal, so only this assembly can implement it.
        /// </summary>
        Task<PolicyPrinterCommands?> ReadPolicyCommandsAsync(Stream stream);
    }
}
