using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

using TALMEVIO.VPSX;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TALMEVIO.IPP.VPSX.Version
{
    // Provides extension methods for IIPPClient to get VPSX version
    public static class IPPClientVersionExtensions
    {
        /// <summary>
        /// Falls back to minimumVersion when the request fails, when no lowest fix level is
        /// reported, or when the reported level is below the minimum, so the result is never below
        /// a given minimum and is null only when no minimum was given and no level is known.
        /// </summary>
        public static async Task<VpsxVersion?> GetVpsxVersionAsync(this IIPPClient client, Uri uri, VpsxVersion? minimumVersion = null)
        {
            var response = await client.GetNodeAttr(new(uri, null, null));

            if (!response.IsSuccess() || response.VpsxFixLevelLowest == null)
            {
                return minimumVersion;
            }
            if (minimumVersion != null && !response.VpsxFixLevelLowest.IsAtLeast(minimumVersion))
            {
                return minimumVersion;
            }
            return response.VpsxFixLevelLowest;
        }

        public static async Task<IEnumerable<VpsxFeatureSupport>> GetFeatureSupportAsync(this IIPPClient client, Uri uri, VpsxVersion? minimumVersion = null)
        {
            var version = await client.GetVpsxVersionAsync(uri, minimumVersion);

            return VpsxFeatureSupport.GetFeatureSupport(version ?? new VpsxVersion(0, 0, 0, 0));
        }
    }

    /// <summary>
    /// Snapshot of one feature's status for one version; instances are built only by the static
    /// factories.
    /// </summary>
    public class VpsxFeatureSupport
    {
        private VpsxFeatureSupport() { }

        public static bool IsSupported(VpsxFeature feature, VpsxVersion version)
        {
            if (!VpsxFeatureRequirements.Map.TryGetValue(feature, out var requirement))
                return false;

            return requirement.IsFullySupported(version);
        }

        /// <summary>
        /// Unlike IsSupported, an optional feature is allowed even when the version falls short; a
        /// feature with no requirement entry is neither.
        /// </summary>
        public static bool IsAllowed(VpsxFeature feature, VpsxVersion version)
        {
            if (!VpsxFeatureRequirements.Map.TryGetValue(feature, out var requirement))
                return false;

            // Allowed if Optional OR Required-and-Supported
            return requirement.IsOptional() || requirement.IsFullySupported(version);
        }

        /// <summary>
        /// A feature missing from the requirement map is reported as neither allowed nor supported,
        /// with no required version.
        /// </summary>
        public static VpsxFeatureSupport GetFeatureSupport(VpsxFeature feature, VpsxVersion version)
        {
            if (!VpsxFeatureRequirements.Map.TryGetValue(feature, out var requirement))
            {
                return new VpsxFeatureSupport
                {
                    Feature = feature,
                    Allowed = false,
                    Supported = false,
                    RequiredVersion = null,
                    TestedVersion = version
                };
            }

            bool supported = requirement.IsFullySupported(version);
            return new VpsxFeatureSupport
            {
                Feature = feature,
                Allowed = requirement.IsOptional() || supported,
                Supported = supported,
                RequiredVersion = requirement.RequiredVersion,
                TestedVersion = version
            };
        }

        /// <summary>
        /// Lazily yields one entry per enum value, in enum order, so each enumeration re-evaluates
        /// all features.
        /// </summary>
        public static IEnumerable<VpsxFeatureSupport> GetFeatureSupport(VpsxVersion version)
        {
            foreach (var feature in Enum.GetValues(typeof(VpsxFeature)).Cast<VpsxFeature>())
            {
                yield return GetFeatureSupport(feature, version);
            }
        }

        public VpsxFeature Feature { get; private set; }

        public bool Supported { get; private set; }

        public bool Allowed { get; private set; }

        public VpsxVersion? RequiredVersion { get; private set; }

        public VpsxVersion TestedVersion { get; private set; }
    }
}
