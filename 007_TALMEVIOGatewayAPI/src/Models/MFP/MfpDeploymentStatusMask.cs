using System;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.MFP
{
    /// <summary>
    /// MFP deployment status
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<MfpDeploymentStatusMask>))]
    public enum MfpDeploymentStatusMask : uint
    {
        /// <summary>
        /// Unknown or default deployment status
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Not yet deployed
        /// </summary>
        NotDeployed = 0x00000001,

        /// <summary>
        /// Currently deploying.
        /// </summary>
        Deploying = 0x00000002,

        /// <summary>
        /// Some error occurred that must be resolved before the solution can deploy.
        /// </summary>
        Error = 0x00000004,

        /// <summary>
        /// Solution deployed.
        /// </summary>
        Deployed = 0x00000008
    }
}
