using TALMEVIO.IPP.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.IPP.VPSX.Version
{
	/// VPSX Version Supported Features
	public enum VpsxFeature
	{
		/// <summary>
		/// Default value; no map entry exists for it.
		/// </summary>
		NotSet,

		GetJobsAllNodes,

		GetJobsAllPrinters,

		SortingJobs
	}

	/// <summary>
	/// Shortcuts that either check against a server version or reuse an already computed list of
	/// support results.
	/// </summary>
	public static class VpsxFeatureExtensions
	{
		/// <summary>
		/// Checks if the current version supports the specified feature.
		/// </summary>
		public static bool IsSupported(this VpsxFeature feature, VpsxVersion version)
		{
			return VpsxFeatureSupport.IsSupported(feature, version);
		}

		/// <summary>
		/// Checks if the specified feature is allowed (server side switch)
		/// </summary>
		public static bool IsAllowed(this VpsxFeature feature, VpsxVersion version)
		{
			return VpsxFeatureSupport.IsAllowed(feature, version);
		}

		/// <summary>
		/// Checks if the current version supports the specified feature.
		/// </summary>
		public static VpsxFeatureSupport GetSupport(this VpsxFeature feature, VpsxVersion version)
		{
			return VpsxFeatureSupport.GetFeatureSupport(feature, version);
		}
		
		/// <summary>
		/// Check support from a enumaerable list of already checked support
		/// </summary>
		public static bool IsSupported(this VpsxFeature feature, IEnumerable<VpsxFeatureSupport> supportedFeatures)
		{
			// With no results to look in, every feature counts as neither supported nor allowed.
			if (supportedFeatures == null)	return false;
			// True if any entry for this feature is supported, so duplicate entries do not change
			// the answer.
			return supportedFeatures.Any(x => x.Feature == feature && x.Supported);
		}

		/// <summary>
		/// Check support from a enumerable list of already checked support
		/// </summary>
		public static bool IsAllowed(this VpsxFeature feature, IEnumerable<VpsxFeatureSupport> supportedFeatures)
		{
			if (supportedFeatures == null)	return false;
			// Allowed is read from the results alone; the Supported flag is not required here.
			return supportedFeatures.Any(x => x.Feature == feature && x.Allowed);
		}
	}

}
