using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX.Version
{
	/// <summary>
	/// Minimum server version for a feature, and whether the feature is Required or Optional at
	/// that level.
	/// </summary>
	internal struct VpsxFeatureRequirements
	{
		// Required Version Level of the feature to function
		internal VpsxVersion RequiredVersion;
		
		// Feature is Required, Optional, or NotSupported
		private VpsxFeatureRequirementType _requirementType;
		
		/// Required Shared Feature must be >= RequiredVersion
		/// Otherwise the feature is not supported
		internal bool IsFullySupported(VpsxVersion version)
		{	
			// if versions are null they can't be used.
			if (version == null || RequiredVersion == null)	return false;
			
			// is the current version >= the required version
			return version.IsAtLeast(RequiredVersion);
		}
		
		// the feature is not required and may or may not be supported
		internal bool IsOptional()
		{
			// Only Optional counts; any other requirement type returns false.
			return _requirementType == VpsxFeatureRequirementType.Optional;
		}
		
		// 1.3.0.13
		static readonly VpsxVersion V1R3Fix13 = new VpsxVersion(1, 3, 0, 13);

		internal static readonly IReadOnlyDictionary<VpsxFeature, VpsxFeatureRequirements> Map =
		new Dictionary<VpsxFeature, VpsxFeatureRequirements>
		{
			{
				VpsxFeature.GetJobsAllNodes,
				new VpsxFeatureRequirements
				{
					RequiredVersion = V1R3Fix13,
					_requirementType = VpsxFeatureRequirementType.Optional
				}
			},
			{
				VpsxFeature.GetJobsAllPrinters,
				new VpsxFeatureRequirements
				{
					RequiredVersion = V1R3Fix13,
					_requirementType = VpsxFeatureRequirementType.Required
				}
			},
			{
				VpsxFeature.SortingJobs,
				new VpsxFeatureRequirements
				{
					RequiredVersion = V1R3Fix13,
					_requirementType = VpsxFeatureRequirementType.Required
				}
			},
		};
	}
}
