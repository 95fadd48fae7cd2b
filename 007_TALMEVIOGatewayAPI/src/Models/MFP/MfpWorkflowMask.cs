using System;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.MFP
{
    /// <summary>
    /// MFP workflows.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<MfpWorkflowMask>))]
    public enum MfpWorkflowMask : uint
    {
        /// <summary>
        /// No workflows selected
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Secure print enabled.
        /// </summary>
        SecurePrint = 0x00000001,

        /// <summary>
        /// Secure scan enabled
        /// </summary>
        SecureScan = 0x00000040,

        /// <summary>
        /// Secure scan enabled
        /// </summary>
        SecureScanPro = 0x00000080,

        /// <summary>
        /// Authentication only - no workflows.
        /// </summary>
        Authentication = 0x00000100
    }
}
